/*
 * Backs a popup that lists agreements for the user to pick one. Callers fill the list one entry at
 * a time through PopulateListItem, and the view binds its selection to
 * SelectedAgreementSelectionListItem. Pressing select, or calling SelectItem directly, records the
 * item, sends its agreement number through MessagingService under the sender name
 * "AgreementSelectionPopupViewModel" and the message "AgreementSelected", then closes the popup
 * with a null result. Pressing close only closes it. The constructor and ClosePressed stamp
 * Settings.LastActiveTime in UTC, and each method in a try block logs any exception and rethrows
 * it.
 */
using BELVADOR.App.UI.Services;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Models.UIModels;
using System.Windows.Input;

namespace BELVADOR.ViewModels;

public class AgreementSelectionPopupViewModel : BaseViewModel
{
	#region "Properties"
	List<AgreementSelectionListItem> _AgreementSelectionListItems = new();
	/// <summary>
	/// The setter compares by reference, since List does not override Equals, so assigning the same
	/// list instance again raises no notification; PopulateListItem changes the list in place and
	/// raises the notification itself.
	/// </summary>
	public List<AgreementSelectionListItem> AgreementSelectionListItems
	{
		get { return _AgreementSelectionListItems; }
		set
		{
			if (object.Equals(_AgreementSelectionListItems, value))
			{
				return;
			}
			_AgreementSelectionListItems = value;
			OnPropertyChanged("AgreementSelectionListItems");
		}
	}

	private string _ScreenHeading;
    string? _SelectedCustomer;
    public string SelectedCustomer
    {
        get
        {
            return this._SelectedCustomer;
        }
        set
        {
            if (string.Equals(_SelectedCustomer, value, StringComparison.Ordinal))
                return;
            this._SelectedCustomer = value;
            this.OnPropertyChanged("SelectedCustomer");
        }
    }

    private AgreementSelectionListItem? _SelectedAgreementSelectionListItem;
	/// <summary>
	/// Bound selection; SelectionPressedCommand reads it and does nothing while it is null.
	/// </summary>
	public AgreementSelectionListItem? SelectedAgreementSelectionListItem
	{
		get
		{
			return this._SelectedAgreementSelectionListItem;
		}
		set
		{
			if (object.Equals(_SelectedAgreementSelectionListItem, value))
			{
				return;
			}
			this._SelectedAgreementSelectionListItem = value;
			this.OnPropertyChanged("SelectedAgreementSelectionListItem");
		}
	}
    public string ScreenHeading
    {
        get
        {
            return this._ScreenHeading;
        }
        set
        {
            if (string.Equals(_ScreenHeading, value, StringComparison.Ordinal))
                return;
            this._ScreenHeading = value;
            this.OnPropertyChanged("ScreenHeading");
            this.PropertyChanged("ScreenHeading");
        }
    }
	private ICommand _ClosePressedCommand;
	public ICommand ClosePressedCommand
	{
		get
		{
			return this._ClosePressedCommand;
		}
		private set
		{
			if (object.Equals(_ClosePressedCommand, value))
			{
				return;
			}
			this._ClosePressedCommand = value;
			this.OnPropertyChanged("ClosePressedCommand");
		}
	}
	private ICommand _SelectionPressedCommand;
	public ICommand SelectionPressedCommand
	{
		get
		{
			return this._SelectionPressedCommand;
		}
		private set
		{
			if (object.Equals(_SelectionPressedCommand, value))
			{
				return;
			}
			this._SelectionPressedCommand = value;
			this.OnPropertyChanged("SelectionPressedCommand");
		}
	}

		#endregion

		public AgreementSelectionPopupViewModel()
	{
		try
		{
            // Records the popup's opening as user activity, stored as UTC.
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            this.Title = "AgreementSelectionPopupViewModel";

			// Define Commands-----------------
			this.ClosePressedCommand = new Command(
				() =>
				{
					ClosePressed();
				},
				() =>
				{
					return true;
				}
			);
			this.SelectionPressedCommand = new Command(
				() =>
				{
					// This guard keeps SelectItem from reading AgreementNumber on a null item when
					// select is pressed before anything is chosen.
					if (SelectedAgreementSelectionListItem != null)
						SelectItem(SelectedAgreementSelectionListItem);
				},
				() =>
				{
					return true;
				}
			);
		}
		catch (Exception ex)
		{
			ServiceLocator.Logger.Error(ex, "method failed");
			throw;
		}

	}
	/// <summary>
	/// Appends to the existing list rather than replacing it, so N calls give N rows in call order;
	/// duplicates are not filtered.
	/// </summary>
	public void PopulateListItem(string agreementId, string agreementNumber, string agreementEndDate, string serviceFee, string serviceProvider)
	{
		try
		{
			// Define List Items-----------------
			AgreementSelectionListItems.Add(new AgreementSelectionListItem()
			{
				AgreementNumber = agreementNumber,
                Id = agreementId,
                AgreementEndDate = agreementEndDate,
				ServiceFee = serviceFee,
				ServiceProvider = serviceProvider
			});
			// List<T> raises no change events of its own, so this notification is what makes the
			// bound view read the list again after the Add.
			PropertyChanged("AgreementSelectionListItems");
		}
		catch (Exception ex)
		{
			ServiceLocator.Logger.Error(ex, "method failed");
			throw;
		}
	}
	public void SelectItem(AgreementSelectionListItem selectedItem)
	{
		try
		{
			this.SelectedAgreementSelectionListItem = selectedItem;
			// Sends the agreement number, not the Id, and it goes out before the popup closes.
			MessagingService.Instance.Send("AgreementSelectionPopupViewModel", "AgreementSelected", selectedItem.AgreementNumber);
			// Null result: the choice travels only through the message above.
			ServiceLocator.PopupService.Close(null);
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
            ServiceLocator.PopupService.Close(null);
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "method failed");
            throw;
        }
    }
    /// <summary>
    /// Private shortcut inside this class that forwards straight to OnPropertyChanged.
    /// </summary>
    void PropertyChanged(string propertyName)
    {
        this.OnPropertyChanged(propertyName);
    }
}
