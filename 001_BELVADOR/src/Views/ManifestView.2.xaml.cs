/*
 * Drives a manifest screen that switches between a create panel and a recent-manifests list, and
 * keeps a Manifest whose shipper units can be checked or unchecked, recalculating the print
 * summary after each change. The constructor creates one ManifestViewModel and sets it as
 * BindingContext, so the XAML bindings and every handler share it. The date buttons store a label
 * in DateSelected and pass a yyyy-MM-dd start date to SearchManifestByDate. RefreshItems later
 * replays the button that matches the stored label. Selecting a manifest or picking a date starts
 * a Mediator.Instance call that is not awaited.
 */
using Append.Blazor.Printing;
using BELVADOR.App;
using BELVADOR.Model;
using BELVADOR.ViewModels;

namespace BELVADOR.Views;

public partial class ManifestView : ContentView
{
    private bool IsItemSelected;
    private bool IsAssetItemSelected;
    string RecentManifests = "";

    /// <summary>
    /// Source of the shipper units that the check-all, clear and asset-filter handlers work on.
    /// </summary>
    Manifest _manifest = new();

    ManifestViewModel ManifestVM;
    public ManifestView()
    {
        InitializeComponent();

        ManifestVM = new ManifestViewModel();
        BindingContext = ManifestVM;
        pickerProcessors.TextColor = (Color)Application.Current.Resources["ButtonBackgroundColor"];
        pickerCarriers.TextColor = (Color)Application.Current.Resources["ButtonBackgroundColor"];
        IsItemSelected = false;
    }



    /// <summary>
    /// The create and list buttons enable each other. Resetting chkAll and ChkAllChecked together
    /// keeps the checkbox and the flag in step when the panel opens.
    /// </summary>
    private void ButtonCreate_Clicked(object sender, EventArgs e)
    {
        ButtonCreate.IsEnabled = false;
        ButtonList.IsEnabled = true;
        frameCreateManifest.IsVisible = true;
        frameRecent.IsVisible = false;
        chkAll.IsChecked = false;
        ManifestVM.ChkAllChecked = false;
    }

    private void ButtonList_Clicked(object sender, EventArgs e)
    {
        ButtonList.IsEnabled = false;
        ButtonCreate.IsEnabled = true;
        frameCreateManifest.IsVisible = false;
        frameRecent.IsVisible = true;
        try
        {
            // An empty list runs the search command. Otherwise RefreshItems repeats the last date
            // search. Any exception from either path is caught and the list is left as it was.
            if (!ManifestVM.ManifestViews.Any())
            {
                ManifestVM.SearchManifestCommand?.Execute(null);
            }
            else
            {
                RefreshItems();
            }

        }
        catch
        {
        }

    }

    private void txtPlateNumber_TextChanged(object sender, TextChangedEventArgs e)
    {
        var entry = (Entry)sender;

        // Only a change in length counts, so replacing "AB" with "CD" in one step does not
        // recolour the entry or look up the carrier.
        if (e.NewTextValue?.Length != e.OldTextValue?.Length)
        {
            entry.TextColor = Colors.Black;
            ProcessCarrierChange();
        }

    }

    private void chkAll_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        // scanComplete stays false while units are being toggled and the summary is recalculated.
        scanComplete = false;
        GC.Collect();
        // The flag is flipped first, and then only units that differ from the new value are
        // toggled, so all units end up equal to it. For example, if the flag goes from false to
        // true with units [true, false], only the second unit is toggled.
        ManifestVM.ChkAllChecked = !ManifestVM.ChkAllChecked;
        var toMark = _manifest.ManifestedShipperUnits.Where(x => x.Checked != ManifestVM.ChkAllChecked);
        foreach (var unit in toMark)
        {
            unit.Checked = !unit.Checked;
        }
        ManifestPrintHelpers.CalculateManifestPrintSummary(ManifestVM, _manifest);
        scanComplete = true;
    }

    private void clear_Clicked(object sender, EventArgs e)
    {
        // The copy is taken before the units are unchecked, and the summary is calculated from
        // that copy.
        Manifest revertedManifest = _manifest.Clone() as Manifest;
        _manifest.ManifestedShipperUnits.ForEach(unit => unit.Checked = false);
        // A new collection is assigned so the bindings receive the unchecked units.
        ManifestVM.ManifestedShipperUnits = new System.Collections.ObjectModel.ObservableCollection<ManifestedShipperUnitResponseModel>(_manifest.ManifestedShipperUnits);

        ManifestPrintHelpers.CalculateManifestPrintSummary(ManifestVM, revertedManifest);

    }

    private async void btnPrint_Clicked(object sender, EventArgs e)
    {

    }

    bool ErrorPopupVisible = false;

    bool scanComplete = true;
 

    private void chkSearchFilter_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        RecentManifest.ItemsSource = null;

        if (e.Value)
        {
            // Matches on the AssetId text containing the trimmed entry text, so "12" matches 3120.
            RecentManifest.ItemsSource = _manifest.ManifestedShipperUnits.Where(s => s.AssetId.ToString().Contains(txtAssetID2.Text.Trim()));
        }
        else
        {
            RecentManifest.ItemsSource = _manifest.ManifestedShipperUnits;
        }
    }

    private void RecentManifest_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection != null)
        {
            var h = RecentManifest.SelectedItem as ManifestViewResultModel;

            // Only a ManifestViewResultModel selection fetches detail. IsAssetItemSelected is set
            // even when the selection is cleared.
            if (h != null) _ = Mediator.Instance.GetRecentManifestDetailAsync(ManifestVM, h.Id);
        }

        IsAssetItemSelected = true;
    }

    private void Button_Clicked_1(object sender, EventArgs e)
    {
        ManifestVM.DateSelected = "Today";
        var time = DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd");
        ManifestVM.SearchManifestByDate(time);
        PlateNumberVisibility(true);
    }

    private void Button_Clicked_2(object sender, EventArgs e)
    {
        ManifestVM.DateSelected = "Yesterday";
        var time = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
        ManifestVM.SearchManifestByDate(time);
        PlateNumberVisibility(true);
    }

    private void Button_Clicked_3(object sender, EventArgs e)
    {
        ManifestVM.DateSelected = "Last 7 days";
        // An offset of six gives seven calendar days including today. On the 10th, the start date
        // is the 4th.
        var time = DateTime.Now.AddDays(-6).ToString("yyyy-MM-dd");
        ManifestVM.SearchManifestByDate(time);
        PlateNumberVisibility(true);
    }

    private void Button_Clicked_4(object sender, EventArgs e)
    {
        ManifestVM.DateSelected = "All";
        // A null date means no date filter, and the plate controls are hidden.
        ManifestVM.SearchManifestByDate(null);
        PlateNumberVisibility(false);
    }

    private void btnClear_Clicked(object sender, EventArgs e)
    {
        RecentManifest.SelectedItem = null;
        ManifestVM.SearchTerm = string.Empty;
        // After clearing, the list handler reloads the results the same way a button press would.
        ButtonList_Clicked(null, null);

    }

    private void DateTimePicker_DateSelected(object sender, DateChangedEventArgs e)
    {
        // Picking today's date does not start a fetch.
        if (e.NewDate.Date.ToString() != DateTime.Now.Date.Date.ToString())
        {
            var dpDate = e.NewDate.ToString("yyyy-MM-dd");
            _ = Mediator.Instance.GetManifestItemsByDateAsync(ManifestVM, dpDate);
        }
    }

    private void RefreshItems()
    {
        switch (ManifestVM.DateSelected)
        {
            case "Today":
                Button_Clicked_1(null, null);
                break;
            case "Yesterday":
                Button_Clicked_2(null, null);
                break;
            // Any label other than Today or Yesterday replays the seven-day search.
            default:
                Button_Clicked_3(null, null);
                break;
        }
    }

    public void PlateNumberVisibility(bool visible)
    {
    }

    private void ProcessCarrierChange()
    {
        FindPlateCarrier(ManifestVM.Plate);
    }

    Frame activeFilter;
    /// <summary>
    /// Change between Times
    /// </summary>
    private void FilterTapped(object sender, TappedEventArgs e)
    {
        if (sender is Frame selectedFilter)
        {
            // Senders that are not a Frame leave the current filter unchanged.
            activeFilter = selectedFilter;
        }
    }

    private void Button_Clicked(object sender, EventArgs e)
    {

    }
}
