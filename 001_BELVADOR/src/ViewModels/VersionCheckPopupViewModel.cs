using System.Windows.Input;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using BELVADOR.Setting;

namespace BELVADOR.ViewModels;

/// <summary>
/// Backs the version popup: what to do about the version the scheme's server lists in its
/// metadata, and the installer to open for it. A forced upgrade whose date has passed hides Close.
/// </summary>
public class VersionCheckPopupViewModel : BaseViewModel
{
    private MetaData _metaData;
    private string _versionAction = string.Empty;
    private string _versionAction2 = string.Empty;
    private string _warning = string.Empty;
    private string _progress = string.Empty;
    private bool _closeIsVisible = true;

    public string VersionAction { get => _versionAction; set { _versionAction = value; OnPropertyChanged(); } }
    public string VersionAction2 { get => _versionAction2; set { _versionAction2 = value; OnPropertyChanged(); } }
    public string Warning { get => _warning; set { _warning = value; OnPropertyChanged(); } }
    public string Progress { get => _progress; set { _progress = value; OnPropertyChanged(); } }
    public bool CloseIsVisible { get => _closeIsVisible; set { _closeIsVisible = value; OnPropertyChanged(); } }

    public ICommand CancelPressedCommand { get; }
    public ICommand UpgradePressedCommand { get; }

    public VersionCheckPopupViewModel()
    {
        Title = nameof(VersionCheckPopupViewModel);
        CancelPressedCommand = new Command(async () =>
        {
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            await ServiceLocator.PopupService.Close();
        });
        UpgradePressedCommand = new Command(async () => await UpgradeAsync());
    }

    /// <summary>
    /// Fills the texts for the given metadata; nothing is shown when the installed version is
    /// not older than the listed one.
    /// </summary>
    public void SetScreen(MetaData metaData)
    {
        _metaData = metaData;
        if (metaData == null || VersionValue(Settings.POSVersion) >= VersionValue(metaData.versionNumber))
            return;

        VersionAction = "Press 'Upgrade Application' to install the new version.";
        VersionAction2 = metaData.notes ?? string.Empty;
        if (metaData.forcedInstallation)
            Warning = $"This upgrade must be installed by {metaData.forceInstallBy:dd/MM/yyyy}.";
        CloseIsVisible = !metaData.IsForcedUpgradeRequired();
    }

    /// <summary>
    /// Opens the installer for this platform (the iOS one on iOS, the PC one elsewhere).
    /// </summary>
    private async Task UpgradeAsync()
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        var url = DeviceInfo.Platform == DevicePlatform.iOS ? _metaData?.iosInstallerUrl : _metaData?.pcInstallerUrl;
        if (string.IsNullOrEmpty(url))
            return;
        try
        {
            ServiceLocator.Logger.Information("Opening installer " + url);
            Progress = "Opening the installer...";
            await Launcher.Default.OpenAsync(new Uri(url));
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "UpgradeAsync");
            Progress = "The installer could not be opened: " + url;
        }
    }
}
