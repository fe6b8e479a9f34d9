/*
 * Shows strings as checkable entries and caps how many can be checked at once. Taps arrive as the
 * tapped entry's description and go through Toggle. Save returns the checked descriptions; Cancel
 * returns null.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using BELVADOR.Services;

namespace BELVADOR.ViewModels;

/// <summary>
/// One entry of a multi-selection list.
/// </summary>
public class MultiSelectionViewModel : BaseViewModel
{
    private bool _isSelected;

    public string Description { get; set; }

    public bool IsSelected
    {
        get => _isSelected;
        // The setter notifies on every assignment, even when the value is unchanged.
        set { _isSelected = value; OnPropertyChanged(); }
    }
}

/// <summary>
/// Picks up to a maximum number of entries from a list; Save closes the popup with the chosen
/// descriptions, Cancel with null.
/// </summary>
public class MultiSelectionListPopupViewModel : BaseViewModel
{
    private readonly int _maximumSelections;

    public ObservableCollection<MultiSelectionViewModel> Items { get; }
    public ICommand TapCommand { get; }
    public ICommand SaveCommand { get; }
    public ICommand CancelCommand { get; }

    public MultiSelectionListPopupViewModel(IEnumerable<string> items, List<string> selected, int maximumSelections, string title)
    {
        Title = title;
        _maximumSelections = maximumSelections;
        // An entry starts checked when its text is in selected; a null list checks none, and the
        // maximum is not applied here.
        Items = new ObservableCollection<MultiSelectionViewModel>(items.Select(i => new MultiSelectionViewModel
        {
            Description = i,
            IsSelected = selected?.Contains(i) == true
        }));
        TapCommand = new Command<string>(Toggle);
        // The result keeps the list's order, not the order of tapping.
        SaveCommand = new Command(async () => await ServiceLocator.PopupService.Close(Items.Where(i => i.IsSelected).Select(i => i.Description).ToList()));
        CancelCommand = new Command(async () => await ServiceLocator.PopupService.Close(null));
    }

    private void Toggle(string description)
    {
        // Entries are found by text, so with duplicate descriptions only the first is ever
        // toggled.
        var item = Items.FirstOrDefault(i => i.Description == description);
        if (item == null)
            return;
        // Unchecking always works; checking needs fewer than the maximum already checked. With a
        // maximum of 2 and two entries checked, a third tap does nothing.
        if (item.IsSelected || Items.Count(i => i.IsSelected) < _maximumSelections)
            item.IsSelected = !item.IsSelected;
    }
}
