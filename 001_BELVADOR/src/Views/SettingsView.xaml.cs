/*
 * Fills the panel from the stored Settings and the wizard steps, and fills it again after each
 * save and whenever a "SettingsSelected" message arrives. Each button handler first stamps
 * LastActiveTime, then saves the printers, shows the latest log file, or backs up or restores the
 * data. The Restore button's enabled state follows DataBackupService.DoesBackupExist each time the
 * panel is filled and after each backup.
 */
using BELVADOR.App.UI.Services;
using BELVADOR.Models.UIModels;
using BELVADOR.Services;
using BELVADOR.Setting;

namespace BELVADOR.Views;

/// <summary>
/// MainPage's Settings panel: the receipt and label printer choice, saved with SaveSettings,
/// the log viewer, backup and restore of the data, and the setup wizard's settings listed by
/// section (SettingList of SettingView).
/// </summary>
public partial class SettingsView : ContentView
{
    public SettingsView()
    {
        InitializeComponent();
        ShowSettings();
        // ShowSettings sets controls, so it is queued onto the main thread whatever thread sends
        // the message.
        MessagingService.Instance.Subscribe<string, string>(this, "SettingsSelected", (sender, arg) => MainThread.BeginInvokeOnMainThread(ShowSettings));
    }

    private void ShowSettings()
    {
        entryReceiptPrinter.Text = Settings.SelectedReceiptPrinter;
        entryLabelPrinter.Text = Settings.SelectedLabelPrinter;
        btnRestore.IsEnabled = DataBackupService.DoesBackupExist();
        // Steps are grouped by StepTitle in the order each title first appears, and each group
        // becomes one SettingList with that title as its Heading.
        listSettings.ItemsSource = SetupWizardService.GetWizardItems()
            .GroupBy(step => step.StepTitle)
            .Select(group =>
            {
                var list = new SettingList { Heading = group.Key };
                list.AddRange(group.Select(step => new SettingView { Section = step.StepTitle, SettingName = step.StepPrompt, SettingReference = step.StepSetting, SettingValue = step.StepValue }));
                return list;
            }).ToList();
    }

    private void btnSaveSettings_Clicked(object sender, EventArgs e)
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        Settings.SelectedReceiptPrinter = entryReceiptPrinter.Text ?? string.Empty;
        Settings.SelectedLabelPrinter = entryLabelPrinter.Text ?? string.Empty;
        SettingsService.SaveSettings();
        ServiceLocator.Logger.Information("Printers saved: receipt {Receipt}, label {Label}", Settings.SelectedReceiptPrinter, Settings.SelectedLabelPrinter);
        // Reads Settings back so the entries show the values that SaveSettings kept.
        ShowSettings();
    }

    private async void btnViewLog_Clicked(object sender, EventArgs e)
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        await ServiceLocator.PopupService.Display(new Popups.TextViewPopupView(ServiceLocator.LogManager.GetLatestLogFilePath()));
    }

    private void btnBackup_Clicked(object sender, EventArgs e)
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        lblBackup.Text = DataBackupService.BackupData() ? "Backup written" : "Backup failed";
        // Checked again because a successful backup can create the file that Restore needs.
        btnRestore.IsEnabled = DataBackupService.DoesBackupExist();
    }

    private void btnRestore_Clicked(object sender, EventArgs e)
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        lblBackup.Text = DataBackupService.RestoreData(true) ? "Backup restored" : "Restore failed";
    }
}
