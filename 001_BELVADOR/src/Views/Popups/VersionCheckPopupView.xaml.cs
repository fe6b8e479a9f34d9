/*
 * Popup that compares the app's POS version with the version in the database metadata, then shows
 * either an up-to-date message or an upgrade prompt with a platform-specific installer URL. The
 * view model comes from the XAML binding context.
 */
using BELVADOR.ViewModels;
using MauiPopup.Views;
using BELVADOR.Models.Sqlite;
namespace BELVADOR.Views.Popups;

public partial class VersionCheckPopupView : BasePopupPage
{
    public VersionCheckPopupView(MetaData metadata)
    {
        Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        Title = "VersionCheckPopupView";
        InitializeComponent();

        // The cast relies on the BindingContext set in XAML, so it must come after
        // InitializeComponent.
        var viewModel = (VersionCheckPopupViewModel)BindingContext;
        viewModel.SetScreen(metadata);
        btnUpgradeApplication.IsVisible = false;

        var metaData = App.App.Database.GetMetaData();

        // With no stored metadata, the labels keep their XAML text and the upgrade button stays
        // hidden.
        if (metaData != null)
        {

            // Only a strictly lower local version counts as out of date; an equal or higher
            // version shows the up-to-date text.
            if (viewModel.VersionValue(Setting.Settings.POSVersion) < viewModel.VersionValue(metaData.versionNumber))
            {
                ShowOldVersion(metaData);
            }
            else
            {
                lblHeading.Text = $"VERSION {Setting.Settings.POSVersion}";
                lblVersionStatus.Text = $"Your POS Software is up to date";
                lblVersionAction.Text = string.Empty;
                lblVersionAction2.Text = string.Empty;
                mainGrid.ColumnDefinitions[1].Width = 0;
                lblWarning.IsVisible = false;
            }
        }
    }

    void ShowOldVersion(MetaData metaData)
    {
        Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        btnUpgradeApplication.IsVisible = true;
        lblHeading.Text = $"VERSION {metaData.versionNumber} AVAILABLE";
        lblVersionStatus.Text = $"Your POS Software ({Setting.Settings.POSVersion}) is out of date";
        // Both sides are lowercased, so only iOS gets iosInstallerUrl; every other platform gets
        // pcInstallerUrl.
        lblVersionURL.Text = $"{((DeviceInfo.Platform.ToString().ToLower() == "iOS".ToLower()) ?
            metaData.iosInstallerUrl : metaData.pcInstallerUrl)}";
    }
}
