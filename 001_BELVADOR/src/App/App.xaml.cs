using AsyncAwaitBestPractices;
using BELVADOR.App.Controls;
using BELVADOR.App.UI;
using BELVADOR.App.UI.Services;
using BELVADOR.Database;
using BELVADOR.Database.Constants;
using BELVADOR.Enum;
using BELVADOR.Model.Models;
using BELVADOR.Models;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.ViewModels;
using BELVADOR.Views.Popups;
using CommunityToolkit.Maui.Core.Extensions;
#if WINDOWS
using Microsoft.UI.Xaml;
#endif
using Newtonsoft.Json.Serialization;
using Sentry;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Net.WebSockets;
#if WINDOWS
using Windows.Security.Credentials.UI;
#endif
using ILogger = Serilog.ILogger;
using ILoggerFactory = Microsoft.Extensions.Logging.ILoggerFactory;
using ISettings = Plugin.Settings.Abstractions.ISettings;
using Log = Serilog.Log;
using Microsoft.Maui.Networking;
using Microsoft.Maui;

namespace BELVADOR.App;

public partial class App : Microsoft.Maui.Controls.Application
{
    /// <summary>
    /// Assigned once during startup on a background task; code that runs before AppStartupAsync has
    /// opened the database sees null here.
    /// </summary>
    public static POSDatabase Database
    {
        get;
        private set;
    }
    public static BlazorInjector myBlazorInjector;
    public bool ShowingPINEntry = false;
    ObservableCollection<POSLogFile> _LogFiles = new ObservableCollection<POSLogFile>();
    /// <summary>
    /// The constructor only shows a loading page and starts startup off the UI thread, so the
    /// database opening and settings reads in AppStartupAsync never block the first frame.
    /// </summary>
    public App(BlazorInjector BlazorInjector)
    {
        InitializeComponent();

        MainPage = new LoadingPage();

        myBlazorInjector = BlazorInjector;

        // AppStartupAsync logs and rethrows; a startup failure is shown to the user over the
        // loading page.
        Task.Run(AppStartupAsync).ContinueWith(t => ServiceLocator.GetService<IDialogService>().DisplayError(t.Exception.InnerException), TaskContinuationOptions.OnlyOnFaulted);
    }

    protected override Microsoft.Maui.Controls.Window CreateWindow(IActivationState? activationState)
    {
        Microsoft.Maui.Controls.Window window = base.CreateWindow(activationState);
        window.Title = "POS";

        // One lifecycle listener per created window, attached before the window is returned so it
        // sees the window's first events.
        var pl = new PosLifecycleListener(ServiceLocator.Logger, ServiceLocator.LogManager);
        pl.Attach(window);

        return window;
    }

    private async Task AppStartupAsync()
    {
        try
        {
            // Enable default exception handling for all tasks that are built using SafeFireAndForget()
            SafeFireAndForgetExtensions.Initialize();
            // Set before anything below calls SafeFireAndForget, so background failures such as
            // PurgeLogFiles go to the global handler and not the default handling.
            SafeFireAndForgetExtensions.SetDefaultExceptionHandling(e =>
            {
                GlobalErrorHandling.TrackException(e, false);
            });

            try
            {
                // Opening with the current cipher format throws "file is not a database" when the
                // file on disk is still in the older format; only that exact message triggers the
                // retry with GetLocalDb(true).
                Database = new POSDatabase(POSDatabase.GetLocalDb());
            }
            catch (Exception exception) when (IsSqliteDatabaseNotFoundException(exception))
            {
                ServiceLocator.Logger.Error(exception,"Error opening Cipher v4 database, attempting v3 -> v4 migration");
                // Any other SQLite error, or a second failure here, falls through to the outer
                // catch and ends startup.
                Database = new POSDatabase(POSDatabase.GetLocalDb(true));
            }

            // Clear Settings in case we do not have a database
            if (!File.Exists(Constants.DatabasePath))
            {
                Settings.DeviceEnrolled = false;
            }

            // Scheme settings must be loaded for the stored environment and state before the
            // enrolled branch below reads any environment-specific setting.
            if (SettingsService.IsDeviceEnrolled())
            {
                var schemeSettingsJson = await FileSystemUtilities.ReadMauiAssetAsStringAsync("SchemeSettings.json");
                await StaticSettingsFactory.GetSettingsForEnvironmentAsync(schemeSettingsJson, Settings.POSEnvironment,
                    Settings.POSState);
            }
            // Runs for enrolled and unenrolled devices alike; it only sets upgrade flags, and it
            // must run before the background timer reads CoordinationServicesEnabled.
            windowsUpgrade();
            if (SettingsService.IsDeviceEnrolled())
            {
                SettingsService.RestoreSettingsIfPosVersionExists();

                // The value is discarded; only the getter's side effect is wanted here.
                _ = Settings.LastShipperUnit;

                await MigrationService.MigrateLocalCsToOcs();

                ServiceLocator.Logger.Information("Reseting Settings On StartUp");
                SettingsService.ResetSettingsOnStartUp();
                // Recorded after RestoreSettingsIfPosVersionExists and the reset, so those steps
                // still see the version from the previous run.
                Settings.LastLoggedInPOSVersion = Settings.POSVersion;

                // Color.FromArgb parses the stored hex colour; the value must be a valid colour
                // string or startup fails here.
                Current.Resources["ButtonBackgroundColor"] = Color.FromArgb(Settings.ApplicationMainColor);

                // Page changes must happen on the UI thread because this method runs on a
                // thread-pool thread.
                MainThread.BeginInvokeOnMainThread(() => MainPage = new NavigationPage(new DeviceLaunch()));

                // The PIN and background timers start only after the launch page has been queued,
                // and the unenrolled branch starts them itself.
                ExecuteStartupTasks();
            }
            else
            {
                // Display Enrolment only
                SettingsService.ResetSettingsOnStartUp(true);
                MainThread.BeginInvokeOnMainThread(() => MainPage = new NavigationPage(new DeviceRegistration61() ));
                // Start PIN Timer
                ServiceLocator.Logger.Information("Starting PIN Timer");
                StartPINTimer();
                StartBackgroundTimer();
            }

            // Captured before subscribing so the first change event logs a correct "previous"
            // state.
            previousNetworkAccess = Connectivity.NetworkAccess;

            // Subscribe to network connectivity changes
            Connectivity.ConnectivityChanged += OnInternetConnectivityChanged;
        }
        catch (Exception exception)
        {
            Log.Error(exception, "Fatal exception during app startup: {Message}", exception.Message);
            throw;
        }
    }
    public ObservableCollection<POSLogFile> LogFiles
    {
        get { return _LogFiles; ; }
        set
        {
            // Equals compares references here, so assigning the same collection raises no
            // notification, but a new empty collection always does.
            if (Equals(_LogFiles, value))
                return;

            _LogFiles = value;
            OnPropertyChanged();

            // This raises a second notification for the same property.
            PropertyChanged("LogFiles");
        }
    }

    private static bool IsSqliteDatabaseNotFoundException(Exception e)
    {
        // Matches on the message text, so a SQLite build with a different wording skips the
        // migration retry.
        return e is SQLite.SQLiteException sqlLiteException &&
            sqlLiteException.Message == "file is not a database";
    }

    private void ExecuteStartupTasks()
    {
        ServiceLocator.Logger.Information("Purge Log Files");
        PurgeLogFiles().SafeFireAndForget();

        ServiceLocator.Logger.Information("Purge Refund Transactions");
        // This purge runs synchronously and blocks startup, unlike the log purge above.
        DataPurgeService.PurgeRefundTransactions();

        ServiceLocator.Logger.Information("Starting PIN Timer");
        StartPINTimer();

        ServiceLocator.Logger.Information("Starting Background Timer");
        StartBackgroundTimer();

        StartUploadLogsBackgroundTimer();
    }

    void windowsUpgrade()
    {

        try
        {
            string str = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Packages\\ZALROVIO.POS.UWP_nfrcc5ga9ngfj\\LocalState",
                "POS_V420_20200910.db3");
            // The flags change only when the old package's database and the new package's
            // local-cache database both exist and the upgrade has not been completed yet.
            if (File.Exists(Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "Packages\\BELVADOR.App_1394r89tcjg3g\\LocalCache\\Local",
                    "POS_V420_20200910.db3")) &&
                File.Exists(str) &&
                !Settings.IsFiveToSixUpgradeCompleted)
            {
                // If the coordination service cannot be reached, the upgrade is marked done and
                // coordination services are turned off. Otherwise the upgrade stays pending and
                // coordination services are turned on.
                if (!SyncCoordinationServiceDataService.TestConnection(""))
                {
                    Settings.CoordinationServicesEnabled = false;
                    Settings.IsFiveToSixUpgradeCompleted = true;
                    Settings.IsFiveToSixUpgradeRequired = false;

                }
                else
                {
                    Settings.CoordinationServicesEnabled = true;
                    Settings.IsFiveToSixUpgradeRequired = true;
                }
            }
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    void iOSUpgrade()
    {
        try
        {
            SyncReferenceDataService.CheckTransactionData();
            SettingsService.SaveSettings();
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    async Task GetReferenceDataAsync()
    {
        try
        {
            // Material types are fetched before the rest of the reference data; a failure in
            // either step is logged and skipped without retrying.
            await SyncReferenceDataService.GetMaterialTypesAsync();
            SyncReferenceDataService.UpdateProgress("MaterialType");
            await SyncReferenceDataService.GetReferenceDataAsync();
            SyncReferenceDataService.UpdateProgress("ReferenceData");
        }
        catch (Exception e)
        {
            ServiceLocator.Logger.Information("**** Startup sync failed ******");
            ServiceLocator.Logger.Error(e.Message);
        }
    }

    private void StartPINTimer()
    {
        // Ticks every second on the UI dispatcher, so the lambda may touch pages directly. Each
        // call creates a new timer, and there is no guard against a second one.
        var timer = Dispatcher.CreateTimer();
        timer.Interval = TimeSpan.FromMilliseconds(1000);
        timer.Tick += async (s, e) =>
        {
            try
            {
                // ShowingPINEntry is set before the popup awaits, so later ticks do not stack
                // popups while one is open.
                if (!ShowingPINEntry && !Settings.InKioskMode && Settings.DeviceEnrolled &&
                    !Settings.InStartUp && !Settings.ShowingPopup)
                {
                    // If inactive for more than device inactivity seconds
                    var idleTime = false;

                    // Checks to see if idle for the appropriate amount of time

                     var thetime = Settings.LastActiveTime.AddSeconds(Settings.DeviceIdleTimeout);

                    // LastActiveTime is compared in UTC; e.g. last active 10:00:00Z with a 300 s
                    // timeout locks at 10:05:00Z.
                    idleTime = thetime <= DateTime.Now.ToUniversalTime();

                    if (idleTime && AppStatus.Instance.IsActivated){
                        ServiceLocator.Logger.Information("Idle timeout " + thetime.ToString() + ", DeviceIdleTimeout : " + Settings.DeviceIdleTimeout.ToString());
                    }

                    var reEntryTme = false;
                    // Checks to see if re enter pin time has passed
                    reEntryTme = DateTime.Now.ToUniversalTime() >= Settings.PINReentryTime;
                    if(reEntryTme && AppStatus.Instance.IsActivated){
                        ServiceLocator.Logger.Information("PIN Re-entry Time : "+ Settings.PINReentryTime.ToString() + ", PIN Reentry Interval : " +  Settings.PINReentryInterval.ToString());
                    }

                    // Make sure the device is activated
                    if (AppStatus.Instance.IsActivated)
                    {
                        // If inactive for more than device inactivity seconds or should be prompted for pin
                        if (idleTime || reEntryTme || Settings.ShowPIN)
                        {
                            // ShowPIN is a one-shot request and is cleared as soon as it is acted
                            // on.
                            Settings.ShowPIN = false;

                            ShowingPINEntry = true;

                            var popup = new AuthenticationPopupView();

                            popup.Disappearing += AuthenticationPopup_Disappearing;

                            await ServiceLocator.PopupService.Display(popup);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Exception during StartPINTimer: {Message}", ex.Message);
            }
        };
        timer.Start();
    }

    protected void AuthenticationPopup_Disappearing(object sender, EventArgs e)
    {
        // The re-entry clock restarts every time the popup closes, whether or not authentication
        // succeeded.
        Settings.PINReentryTime = DateTime.Now.ToUniversalTime().AddSeconds(Settings.PINReentryInterval);

        ((AuthenticationPopupView)sender).Disappearing -= AuthenticationPopup_Disappearing;

        if (((AuthenticationPopupViewModel)((AuthenticationPopupView)sender).BindingContext).Autheticated)
        {
            // Only a successful PIN counts as activity; a failure asks for the PIN again at the
            // next tick and sets ReturnToMain.
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

            Settings.ReturnToMain = false;
        }
        else
        {
            Settings.ShowPIN = true;
            Settings.ReturnToMain = true;
        }

        // Cleared last so the next timer tick can show a new popup.
        ShowingPINEntry = false;
    }

    private IDispatcherTimer backgroundTimer;

    private IDispatcherTimer CreateThenStartBackgroundTimer(TimeSpan interval, EventHandler tick)
    {
        var timer = Dispatcher.CreateTimer();
        timer.Interval = interval;
        timer.Tick += tick;
        timer.Start();

        return timer;
    }

    private void StartUploadLogsBackgroundTimer()
    {
        ServiceLocator.Logger.Information("Starting Upload Logs Background Timer");

        // Every three hours; log files already uploaded or dated today are skipped by
        // PurgeLogFiles.
        CreateThenStartBackgroundTimer(TimeSpan.FromHours(3), PurgeLogsBackgroundTimerTick);
    }

    private void PurgeLogsBackgroundTimerTick(object sender, EventArgs args)
    {
        PurgeLogFiles().SafeFireAndForget();
    }

     void StartBackgroundTimer()
    {
        ServiceLocator.Logger.Information("Starting Background Timer");

        // Both startup branches can call this, so a running timer is kept and not duplicated.
        if (backgroundTimer is {IsRunning: true})
        {
            return;
        }

        backgroundTimer = CreateThenStartBackgroundTimer(TimeSpan.FromMinutes(3), BackgroundTimerTick);
    }

    private void BackgroundTimerTick(object sender, EventArgs e)
    {
        // Moves the sync work off the dispatcher; ticks are not serialised, so a slow run can
        // overlap the next one three minutes later.
        Task.Run(ProcessBackgroundTasksSafeAsync);
    }

    private async Task ProcessBackgroundTasksSafeAsync()
    {
        // The counter is incremented here, so the failure log shows the next number, one higher
        // than this run's.
        ServiceLocator.Logger.Information("Processing Background Tasks #{TickCount}", backgroundTimerTickCount++);
        try
        {
           await ProcessBackgroundtasks().ConfigureAwait(false);
        }
        catch (Exception e)
        {
            ServiceLocator.Logger.Error(e,"Processing Background Tasks #{TickCount} FAILED with '{Message}'", backgroundTimerTickCount, e.Message);
        }
    }

    private int backgroundTimerTickCount;
    private NetworkAccess previousNetworkAccess;

    private async Task ProcessBackgroundtasks()
    {
        // Doesn't apply onboard
        if (!Settings.DeviceEnrolled || Settings.InStartUp)
        {
            return;
        }

        // Process Coordination Services (bypassing LAN connection)
        if (Settings.CoordinationServicesEnabled && HasLanOrInternetAccess())
        {
            try
            {
                // The result is ignored; the call is relied on to refresh CSNetworkCheckOK, which
                // the next block checks.
                SyncCoordinationServiceDataService.TestConnection("");
            }
            catch (Exception)
            {
                // Do nothing
            }
        }

        if (Settings.CoordinationServicesEnabled && HasLanOrInternetAccess() &&
            Settings.CSNetworkCheckOK)
        {
            try
            {
                SyncCoordinationServiceDataService.ProcessCoordinationServices();
            }
            catch (Exception e)
            {
                // Do nothing
            }
        }

        try
        {
            // Run a data sync(GetNewProductsAsync) 
            // and a Send Heartbeart once a day based on reference data time
            if (Settings.ReferenceDataTime <= DateTime.Now && Settings.AutoSync)
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet &&
                    !Settings.SimulateOffline)
                {
                    // Get New Products
                    ServiceLocator.Logger.Information("Background task to GetNewProductsAsync");

                    await SyncReferenceDataService.GetNewProductsAsync();

                    if (Settings.CollectTransactionType)
                    {
                        await SyncReferenceDataService.GetServiceAgreementsDeltaAsync();
                    }

                    // Send Heartbeat
                    await SyncHeartbeatService.CreateUploadTask();

                    // Advanced only after a successful online sync, so an offline device retries
                    // on every tick until it gets connected.
                    Settings.ReferenceDataTime = DateTime.Now.AddDays(1);
                }
                else
                {
                    ServiceLocator.Logger.Error(
                        "[FTL] Sync Referenmce data failed : No internet access");
                }
            }
        }
        catch (Exception e)
        {
            // Do nothing
        }

        // Get Customers, Sync Transactions, Manifests and Bag Drops
        try
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet &&
                !Settings.SimulateOffline && !Settings.HaltSync)
            {
                // Get New Customers
                await SyncReferenceDataService.GetNewCustomersAsync();

                if (Settings.CollectTransactionType)
                {
                    try
                    {
                        await SyncReferenceDataService.GetServiceAgreementsDeltaAsync();
                    }
                    catch (Exception e)
                    {
                    }
                }

                try
                {
                    await SyncAllPendingUploads();
                }
                catch (Exception e)
                {
                }

                // The relationships delta is fetched only when the user has been idle for over 30
                // seconds and the last delta sync was 60 or more minutes ago.
                if ((DateTime.Now.ToUniversalTime() -
                     Settings.LastActiveUserTime).TotalSeconds > 30 &&
                    (DateTime.Now.ToUniversalTime() -
                     Settings.LastDeltaSyncTime).TotalMinutes >= 60)
                {
                    // Get Relatonships delta every 60 minutes
                    try
                    {
                        ServiceLocator.Logger.Information(
                            "Background task to download RelationshipsDelta");
                        SyncReferenceDataService.ProcessDataDownload(SyncTable.RelationshipsDelta);
                        // Stored in UTC, as the check above reads it.
                        Settings.LastDeltaSyncTime = DateTime.Now.ToUniversalTime();
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
            else
            {
                ServiceLocator.Logger.Error(
                    "[FTL] Background Transaction Sync failed : No internet access");
            }
        }
        catch (Exception e)
        {
            // Do nothing
        }

        try
        {
            if (Settings.OnlineCSEnabled && SyncOCSService.CheckInternetAccess())
            {
                await SyncOCSService.GetBinsAsync();
            }
        }
        catch (Exception e)
        {
            // Do nothing
        }
    }

    private static async Task SyncAllPendingUploads()
    {
        // Transactions go first, then bag-drop labels and manifests; for each, "Incomplete"
        // entries are sent before "Failed" ones.
        await SyncTransactionService.SyncAllPendingTransactions();

        SyncBagDropLabelService.SyncBagDropLabels("Incomplete");
        SyncBagDropLabelService.SyncBagDropLabels("Failed");
        await SyncManifestService.SyncManifests("Incomplete");
        await SyncManifestService.SyncManifests("Failed");
    }

    async Task PurgeLogFiles()
    {
        // Read once, so all files in this pass use the same connectivity state.
        NetworkAccess networkAccess = Connectivity.NetworkAccess;

        try
        {
            ServiceLocator.Logger.Information("Purging Log Files");
            LogFiles = new ObservableCollection<POSLogFile>();

            foreach (var pOSLogFile in ServiceLocator.LogManager.GetLogList())
            {
                // Today's file is still being written to, so only earlier days are considered.
                // Files already uploaded are skipped.
                if (File.Exists(pOSLogFile.FullName) && pOSLogFile.FileDate < DateTime.Today)
                {
                    if (pOSLogFile.UploadedOn == null)
                    {
                        if (networkAccess == NetworkAccess.Internet && !Settings.SimulateOffline)
                        {
                            ServiceLocator.Logger.Information("Uploading log file");

                            LogFileUploadService.UploadLogFile(pOSLogFile);

                            ServiceLocator.Logger.Information("LogFile Upload" + pOSLogFile.FileName);
                        }
                        else
                        {
                            ServiceLocator.Logger.Information("[FTL] Log file upload failed : No internet access");
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            ServiceLocator.Logger.Information("Daily Logfiles not uploaded :" + e.Message);
        }
    }

    private void PropertyChanged(string propertyName)
    {
        OnPropertyChanged (propertyName);
    }

    private bool HasLanOrInternetAccess()
    {
        // SimulateOffline overrides real connectivity everywhere this check is used.
        if (Settings.SimulateOffline)
        {
            return false;
        }

        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
        {
            return true;
        }

        // Local counts as access so that coordination services can reach a server on the LAN
        // without internet.
        if (Connectivity.NetworkAccess == NetworkAccess.Local)
        {
            return true;
        }

        return false;
    }

    private void OnInternetConnectivityChanged(object? sender, ConnectivityChangedEventArgs e)
    {
        Log.ForContext<App>().Information("Internet Connectivity changed: {Previous} -> {NetworkAccess} {@Profiles}", previousNetworkAccess, e.NetworkAccess, e.ConnectionProfiles.ToArray());
        // Forwarded so SyncOCSService can react to connectivity changes.
        MessagingService.Instance.Send<string, ConnectivityChangedEventArgs>("SyncOCSService", "OnInternetConnectivityChanged", e);

        SentrySdk.AddBreadcrumb($"InternetConnectivityChanged {previousNetworkAccess} -> {e.NetworkAccess}",
            category: "App.Connectivity",
            data: new Dictionary<string, string>()
            {
                {"Profiles", string.Join(", ", e.ConnectionProfiles)}
            });

        // Updated after logging so the breadcrumb and log entry both show the transition.
        previousNetworkAccess = e.NetworkAccess;
    }
}
