/*
 * Code-behind for a manifest screen with two panels, one for creating a manifest and one listing
 * recent manifests, switched by a pair of buttons whose colours swap to show the active side. Most
 * handlers first stamp Settings.LastActiveTime with the current UTC time, then hand the real work
 * to the ManifestViewModel held in BindingContext. The list is refreshed in a fixed order each
 * time: clear RecentManifest.ItemsSource, call GetData for a period, then bind ManifestViews
 * again. Every cast of BindingContext to ManifestViewModel throws if another object is bound, so
 * the view model must be set before any handler runs.
 */
using BELVADOR.Database;
using BELVADOR.Enum;
using BELVADOR.Models.UIModels;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.ViewModels;

namespace BELVADOR.Views;

public partial class ManifestView : ContentView
{
    public ManifestView()
    {
        InitializeComponent();
        // Starts with Create filled in the main colour and List white, which is the same styling
        // ButtonList_Clicked applies.
        ButtonCreate.BackgroundColor = Color.FromArgb(Settings.ApplicationMainColor);
        ButtonCreate.TextColor = Colors.White;
        ButtonList.BackgroundColor = Colors.White;
        ButtonList.TextColor = Color.FromArgb(Settings.ApplicationMainColor);
    }

    private void ButtonCreate_Clicked(object sender, EventArgs e)
    {
        try
        {    
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            // Showing one frame and hiding the other keeps exactly one panel visible, and the
            // active button is drawn white with main-colour text.
            frameCreateManifest.IsVisible = true;
            frameRecent.IsVisible = false;
            ButtonCreate.BackgroundColor = Colors.White;
            ButtonCreate.TextColor = Color.FromArgb(Settings.ApplicationMainColor);
            ButtonList.BackgroundColor = Color.FromArgb(Settings.ApplicationMainColor);
            ButtonList.TextColor = Colors.White;
        }
        catch (Exception exception)
        {
            // Only the exception message is logged, so the stack trace is lost and the click does
            // nothing more.
            ServiceLocator.Logger.Error(exception.Message);
        }
    }

    private void ButtonList_Clicked(object sender, EventArgs e)
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            frameRecent.IsVisible = true;
            frameCreateManifest.IsVisible = false;
            ButtonCreate.BackgroundColor = Color.FromArgb(Settings.ApplicationMainColor);
            ButtonCreate.TextColor = Colors.White;
            ButtonList.BackgroundColor = Colors.White;
            ButtonList.TextColor = Color.FromArgb(Settings.ApplicationMainColor);
        }
        catch (Exception exception)
        {
            ServiceLocator.Logger.Error(exception.Message);
        }
    }
    
    /// <summary>
    /// Recomputes the view model's totals after any row checkbox changes.
    /// </summary>
    private void Checkboxmain11_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        ((ManifestViewModel)BindingContext).UpdateTotals();
    }

    private void chkAll_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        // ChkAllChecked is set before the select or deselect call, so those methods see the new
        // flag.
        if (chkAll.IsChecked)
        {
            ((ManifestViewModel)BindingContext).ChkAllChecked = true;
            ((ManifestViewModel)BindingContext).SelectAllPressed();
        }
        else
        {
            ((ManifestViewModel)BindingContext).ChkAllChecked = false;
            ((ManifestViewModel)BindingContext).DeselectAllPressed();
        }
    }

    private void btnPrint_Clicked(object sender, EventArgs e)
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        var viewModel = (ManifestViewModel)BindingContext;
        btnPrint.BackgroundColor = Color.FromArgb(Settings.ApplicationMainColor);
        btnPrint.TextColor = Colors.White;
        // After printing, the list is reloaded for Today, whatever period was shown before.
        viewModel.PrintPressed();

        // Nulling ItemsSource first makes the later assignment a real change, even if GetData
        // refills the same ManifestViews instance.
        RecentManifest.ItemsSource = (IList<ManifestDetailView>?)null;
        viewModel.GetData(ManifestPeriod.Today);
        RecentManifest.ItemsSource = viewModel.ManifestViews;

    }

    private void clear_Clicked(object sender, EventArgs e)
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        txtAssetID.Text = string.Empty;
    }

    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        try
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            // The null-forgiving operator means a sender that is not a Frame raises
            // NullReferenceException here, and the catch below passes it on unchanged.
            ManifestDetailView? md = (sender as Frame)!.BindingContext as ManifestDetailView;
            if (md != null)
            {
                var viewModel = (ManifestViewModel)BindingContext;
                // Only the tapped item's Id is passed on, and taps on items that are not
                // ManifestDetailView are ignored.
                viewModel.ViewManifest(md.Id);
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Buttons 1 to 4 load Today, Yesterday, ThisWeek and All respectively, and unlike the other
    /// handlers they do not update LastActiveTime.
    /// </summary>
    private async void Button_Clicked_1(object sender, EventArgs e)
    {
        RecentManifest.ItemsSource = (IList<ManifestDetailView>?)null;
        var viewModel = ((ManifestViewModel)BindingContext);
        viewModel.GetData(ManifestPeriod.Today);
        RecentManifest.ItemsSource = viewModel.ManifestViews;
    }

    private void Button_Clicked_2(object sender, EventArgs e)
    {
        RecentManifest.ItemsSource = (IList<ManifestDetailView>?)null;
        var viewModel = ((ManifestViewModel)BindingContext);
        viewModel.GetData(ManifestPeriod.Yesterday);
        RecentManifest.ItemsSource = viewModel.ManifestViews;
    }

    private void Button_Clicked_3(object sender, EventArgs e)
    {
        RecentManifest.ItemsSource = (IList<ManifestDetailView>?)null;
        var viewModel = ((ManifestViewModel)BindingContext);
        viewModel.GetData(ManifestPeriod.ThisWeek);
        RecentManifest.ItemsSource = viewModel.ManifestViews;
    }

    private void Button_Clicked_4(object sender, EventArgs e)
    {
        RecentManifest.ItemsSource = (IList<ManifestDetailView>?)null;
        var viewModel = ((ManifestViewModel)BindingContext);
        viewModel.GetData(ManifestPeriod.All);
        RecentManifest.ItemsSource = viewModel.ManifestViews;
    }

    private void btnClear_Clicked(object sender, EventArgs e)
    {
        RecentManifest.ItemsSource = (IList<ManifestDetailView>?)null;
        txtAssetID2.Text = "";
        var viewModel = ((ManifestViewModel)BindingContext);
        // After clearing the search text, reloads using the view model's stored period instead of
        // a fixed one.
        viewModel.GetData(viewModel.period);
        RecentManifest.ItemsSource = viewModel.ManifestViews;
    }

    private void txtPlateNumber_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (txtPlateNumber != null && txtPlateNumber.Text != null)
        {
            if (txtPlateNumber.Text != string.Empty)
            {
                // Setting Text here raises TextChanged again, but the second pass assigns the same
                // upper-case text, which a bindable property ignores, so the loop ends.
                txtPlateNumber.Text = txtPlateNumber.Text.ToUpper();
            }
        }
    }
}
