/*
 * Backs a popup that shows a short list of entries, each with a name and an optional id, and
 * returns the one tapped. The caller fills the list with PopulateListItem or PopulateList before
 * showing the popup; both methods append to the current list and then re-announce
 * SmallSelectionListItems. The selection command passes SelectedSmallSelectionListItem to
 * SelectItem, which stores it and closes the popup, so the caller reads the choice from that
 * property. ClosePressed closes the popup without changing the selection.
 */
using System.Windows.Input;
using BELVADOR.Enum;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Models.UIModels;
using BELVADOR.Models.Sqlite;
using Microsoft.Maui.Graphics;


namespace BELVADOR.ViewModels;

public class SmallListSelectionPopupViewModel : BaseViewModel
{
    private string _SelectedCustomer;

    public string SelectedCustomer
    {
        get => _SelectedCustomer;
        set
        {
            if (string.Equals(_SelectedCustomer, value, StringComparison.Ordinal)) return;
            _SelectedCustomer = value;
            OnPropertyChanged(nameof(SelectedCustomer));
        }
    }

    private List<SmallSelectionListItem> _SmallSelectionListItems = new List<SmallSelectionListItem>();

    /// <summary>
    /// The setter compares by reference, so adding to this same list raises nothing by itself; that
    /// is why the populate methods notify explicitly.
    /// </summary>
    public List<SmallSelectionListItem> SmallSelectionListItems
    {
        get => _SmallSelectionListItems;
        set
        {
            if (Equals(_SmallSelectionListItems, value)) return;
            _SmallSelectionListItems = value;
            OnPropertyChanged(nameof(SmallSelectionListItems));
        }
    }

    private SmallSelectionListItem _SelectedSmallSelectionListItem;

    public SmallSelectionListItem SelectedSmallSelectionListItem
    {
        get => _SelectedSmallSelectionListItem;
        set
        {
            if (Equals(_SelectedSmallSelectionListItem, value)) return;
            _SelectedSmallSelectionListItem = value;
            OnPropertyChanged(nameof(SelectedSmallSelectionListItem));
        }
    }

    private string _ScreenHeading;

    public string ScreenHeading
    {
        get => _ScreenHeading;
        set
        {
            if (string.Equals(_ScreenHeading, value, StringComparison.Ordinal)) return;
            _ScreenHeading = value;
            OnPropertyChanged(nameof(ScreenHeading));
            PropertyChanged(nameof(ScreenHeading));
        }
    }

    private ICommand _ClosePressedCommand;

    public ICommand ClosePressedCommand
    {
        get => _ClosePressedCommand;
        private set
        {
            if (Equals(_ClosePressedCommand, value)) return;
            _ClosePressedCommand = value;
            OnPropertyChanged(nameof(ClosePressedCommand));
        }
    }

    private ICommand _SelectionPressedCommand;

    public ICommand SelectionPressedCommand
    {
        get => _SelectionPressedCommand;
        private set
        {
            if (Equals(_SelectionPressedCommand, value)) return;
            _SelectionPressedCommand = value;
            OnPropertyChanged(nameof(SelectionPressedCommand));
        }
    }

    public SmallListSelectionPopupViewModel()
    {
        try
        {
            #region Life Cycle BaseViewModel

            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            Title = nameof(SmallListSelectionPopupViewModel);
            #endregion

            #region Button Press Commands
            ClosePressedCommand = new Command(() => ClosePressed(), () => true);
            // Runs with the currently bound selection rather than a command parameter, so the
            // list's selected-item binding must update SelectedSmallSelectionListItem first.
            SelectionPressedCommand = new Command(() => SelectItem(SelectedSmallSelectionListItem), () => true);
            #endregion
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "method failed");
            throw;
        }
    }


    #region Methods

    /// <summary>
    /// Appends one entry and keeps the earlier ones. The id defaults to an empty string.
    /// </summary>
    public void PopulateListItem(string item, string id = "")
    {
        try
        {
            SmallSelectionListItems.Add(new SmallSelectionListItem{ Name = item, Id = id });
            // A plain List raises no change events, so the property is re-announced to make bound
            // views reload it.
            PropertyChanged(nameof(SmallSelectionListItems));
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "method failed");
            throw;
        }
    }

    /// <summary>
    /// Appends one name-only entry per string, with no Id set, and notifies once after the loop. A
    /// null list throws, and the error is logged and rethrown.
    /// </summary>
    public void PopulateList(List<string> items)
    {
        try
        {
            foreach (var item in items)
            {
                SmallSelectionListItems.Add(new SmallSelectionListItem{ Name = item });
            }

            PropertyChanged(nameof(SmallSelectionListItems));
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "method failed");
            throw;
        }
    }

    public void SelectItem(SmallSelectionListItem selectedItem)
    {
        try
        {
            // Stored before closing, so the value is ready when the popup goes away. Unlike
            // ClosePressed, this path does not refresh LastActiveTime.
            SelectedSmallSelectionListItem = selectedItem;
            ServiceLocator.PopupService.Close();
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "method failed");
            throw;
        }
    }
    
    public void ClosePressed()
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            ServiceLocator.PopupService.Close();
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "method failed");
            throw;
        }
    }


    /// <summary>
    /// Forwards to OnPropertyChanged, so ScreenHeading's setter raises its notification twice.
    /// </summary>
    void PropertyChanged(string propertyName)
    {
        OnPropertyChanged(propertyName);
    }
    #endregion

}
