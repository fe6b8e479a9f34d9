/*
 * Backs a dashboard screen that shows today's container count and value, the POS name and app
 * version, the return point name, and three status lines for reference data, version update and
 * transaction upload. The constructor assigns the commands, enables the buttons, fills the values
 * from settings and the local database, downloads metadata, and subscribes to two messages that
 * rerun GetValues on a thread-pool task. GetValues is the shared refresh path: it recomputes the
 * daily totals, downloads POS config, and then calls GetVersionStatus and
 * GetTransactionUploadStatus. VersionCheckAsync disables the version button while its popup is
 * open, and the popup's Disappearing handler enables it again.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using BELVADOR.Models.SQLite.Other;
using BELVADOR.Models.Sqlite;
using Microsoft.Maui.Networking;
using BELVADOR.App.UI.Services;
using BELVADOR.Enum;
using BELVADOR.Models;
using BELVADOR.Services;
using BELVADOR.Views;
using BELVADOR.Views.Popups;

namespace BELVADOR.ViewModels
{
    public class DashboardViewModel : BaseViewModel
    {
        #region Field Declaration

        private bool _btnSetupPOSEnabled;
        private bool _btnKioskModeEnabled;
        private bool _btnRateEnabled;
        private bool _buttonVersionUpdateEnabled;
        /// <summary>
        /// Starts as an empty list, so a binding reads a non-null collection before the constructor
        /// loads the return points from the database.
        /// </summary>
        private List<ContainerReturnPoint62> _Participants = new List<ContainerReturnPoint62>();
        // savings value
        private string _NumberOfContainersToday;
        /// <summary>
        /// Holds the day's value as an already formatted currency string, such as "$0.00", and not
        /// as a number.
        /// </summary>
        private string _ValueToday;
        private string _POSDeviceNumber;
        private string _AppVersion;
        private string _ReferencedDataStatus;
        private string _VersionUpdateStatus;
        private string _TransactionSyncStatus;
        private string _ReferenceSyncStatus;
        private string _AdminArea;
        private string _FeatureName1;
        private string _FeatureName2;
        private string _FeatureName3;
        private string _Locality;
        private string _PostalCode;
        private string _Country;
        private string _LocationText;
        private bool _WebViewVisible;
        private bool _ChartVisible;
        private System.Windows.Input.ICommand _MainPageKioskPressedCommand;
        private System.Windows.Input.ICommand _VersionCheckCommand;
        private System.Windows.Input.ICommand _SelectCRPCommand;
        #endregion

        #region Property Declaration
        /// <summary>
        /// Goes false while VersionCheckAsync runs and its popup is open. It becomes true again in
        /// Vcpage_Disappearing, when no metadata is found, or when the check throws.
        /// </summary>
        public bool buttonVersionUpdateEnabled
        {
            get { return _buttonVersionUpdateEnabled; }

            set
            {
                if (_buttonVersionUpdateEnabled == value)
                    return;

                _buttonVersionUpdateEnabled = value;
                OnPropertyChanged("buttonVersionUpdateEnabled");
                PropertyChanged("buttonVersionUpdateEnabled");
            }
        }


        public bool btnRateEnabled
        {
            get { return _btnRateEnabled; }
            set
            {
                if (_btnRateEnabled == value)
                    return;

                _btnRateEnabled = value;
                OnPropertyChanged("btnRateEnabled");
                PropertyChanged("btnRateEnabled");
            }
        }

        public bool btnKioskModeEnabled
        {
            get { return _btnKioskModeEnabled; }
            set
            {
                if (_btnKioskModeEnabled == value)
                    return;

                _btnKioskModeEnabled = value;
                OnPropertyChanged("btnKioskModeEnabled");
                PropertyChanged("btnKioskModeEnabled");
            }
        }

        public bool btnSetupPOSEnabled
        {
            get { return _btnSetupPOSEnabled; }

            set
            {
                if (_btnSetupPOSEnabled == value)
                    return;

                _btnSetupPOSEnabled = value;
                OnPropertyChanged("btnSetupPOSEnabled");
                PropertyChanged("btnSetupPOSEnabled");
            }
        }

        public bool WebViewVisible
        {
            get { return _WebViewVisible; }
            set
            {
                if (_WebViewVisible == value)
                    return;

                _WebViewVisible = value;
                OnPropertyChanged("WebViewVisible");
                PropertyChanged("WebViewVisible");
            }
        }

        public bool ChartVisible
        {
            get { return _ChartVisible; }
            set
            {
                if (_ChartVisible == value)
                    return;

                _ChartVisible = value;
                OnPropertyChanged("ChartVisible");
                PropertyChanged("ChartVisible");
            }
        }

        /// <summary>
        /// Equals on a List compares references, so assigning a new list with the same items still
        /// raises a change notification.
        /// </summary>
        public List<ContainerReturnPoint62> Participants
        {
            get { return _Participants; }
            set
            {
                if (Equals(_Participants, value)) return;

                _Participants = value;
                OnPropertyChanged("Participants");
                PropertyChanged("Participants");
            }
        }
        /// <summary>
        /// The constructor writes "Reference data status - OK" and GetValues writes "Reference Data
        /// Status - OK". The ordinal comparison treats these as different, so switching between
        /// them raises a notification.
        /// </summary>
        public string ReferencedDataStatus
        {
            get { return _ReferencedDataStatus; }
            set
            {
                if (string.Equals(_ReferencedDataStatus, value, StringComparison.Ordinal)) return;

                _ReferencedDataStatus = value;
                OnPropertyChanged("ReferencedDataStatus");
                PropertyChanged("ReferencedDataStatus");
            }
        }

        public string LocationText
        {
            get { return _LocationText; }
            set
            {
                if (string.Equals(_LocationText, value, StringComparison.Ordinal)) return;

                _LocationText = value;
                OnPropertyChanged("LocationText");
                PropertyChanged("LocationText");
            }
        }

        public string AdminArea
        {
            get { return _AdminArea; }
            set
            {
                if (string.Equals(_AdminArea, value, StringComparison.Ordinal)) return;

                _AdminArea = value;
                OnPropertyChanged("AdminArea");
                PropertyChanged("AdminArea");
            }
        }
        public string FeatureName1
        {
            get { return _FeatureName1; }
            set
            {
                if (string.Equals(_FeatureName1, value, StringComparison.Ordinal)) return;

                _FeatureName1 = value;
                OnPropertyChanged("FeatureName1");
                PropertyChanged("FeatureName1");
            }
        }
        public string FeatureName2
        {
            get { return _FeatureName2; }
            set
            {
                if (string.Equals(_FeatureName2, value, StringComparison.Ordinal)) return;

                _FeatureName2 = value;
                OnPropertyChanged("FeatureName2");
                PropertyChanged("FeatureName2");
            }
        }
        public string FeatureName3
        {
            get { return _FeatureName3; }
            set
            {
                if (string.Equals(_FeatureName3, value, StringComparison.Ordinal)) return;

                _FeatureName3 = value;
                OnPropertyChanged("FeatureName3");
                PropertyChanged("FeatureName3");
            }
        }
        public string Locality
        {
            get { return _Locality; }
            set
            {
                if (string.Equals(_Locality, value, StringComparison.Ordinal)) return;

                _Locality = value;
                OnPropertyChanged("Locality");
                PropertyChanged("Locality");
            }
        }
        public string PostalCode
        {
            get { return _PostalCode; }
            set
            {
                if (string.Equals(_PostalCode, value, StringComparison.Ordinal)) return;

                _PostalCode = value;
                OnPropertyChanged("PostalCode");
                PropertyChanged("PostalCode");
            }
        }
        public string Country
        {
            get { return _Country; }
            set
            {
                if (string.Equals(_Country, value, StringComparison.Ordinal)) return;

                _Country = value;
                OnPropertyChanged("Country");
                PropertyChanged("Country");
            }
        }
        public string VersionUpdateStatus
        {
            get { return _VersionUpdateStatus; }
            set
            {
                if (string.Equals(_VersionUpdateStatus, value, StringComparison.Ordinal)) return;

                _VersionUpdateStatus = value;
                OnPropertyChanged("VersionUpdateStatus");
                PropertyChanged("VersionUpdateStatus");
            }
        }
        public string TransactionSyncStatus
        {
            get { return _TransactionSyncStatus; }
            set
            {
                if (string.Equals(_TransactionSyncStatus, value, StringComparison.Ordinal)) return;

                _TransactionSyncStatus = value;
                OnPropertyChanged("TransactionSyncStatus");
                PropertyChanged("TransactionSyncStatus");
            }
        }
        public string ReferenceSyncStatus
        {
            get { return _ReferenceSyncStatus; }
            set
            {
                if (string.Equals(_ReferenceSyncStatus, value, StringComparison.Ordinal)) return;

                _ReferenceSyncStatus = value;
                OnPropertyChanged("ReferenceSyncStatus");
                PropertyChanged("ReferenceSyncStatus");
            }
        }

        /// <summary>
        /// Set either to "0" or to the text of DailyQuantity by GetValues, and never parsed back
        /// into a number here.
        /// </summary>
        public string NumberOfContainersToday
        {
            get { return _NumberOfContainersToday; }
            set
            {
                if (string.Equals(_NumberOfContainersToday, value, StringComparison.Ordinal)) return;

                _NumberOfContainersToday = value;
                OnPropertyChanged("NumberOfContainersToday");
                PropertyChanged("NumberOfContainersToday");
            }
        }
        
        public string ValueToday
        {
            get { return _ValueToday; }
            set
            {
                if (string.Equals(_ValueToday, value, StringComparison.Ordinal)) return;

                _ValueToday = value;
                OnPropertyChanged("ValueToday");
                PropertyChanged("ValueToday");
            }
        }

        public string POSDeviceNumber
        {
            get { return _POSDeviceNumber; }
            set
            {
                if (string.Equals(_POSDeviceNumber, value, StringComparison.Ordinal)) return;

                _POSDeviceNumber = value;
                OnPropertyChanged("POSDeviceNumber");
                PropertyChanged("POSDeviceNumber");
            }
        }
        public string AppVersion
        {
            get { return _AppVersion; }
            set
            {
                if (string.Equals(_AppVersion, value, StringComparison.Ordinal)) return;

                _AppVersion = value;
                OnPropertyChanged("AppVersion");
                PropertyChanged("AppVersion");
            }
        }

        /// <summary>
        /// The private setter means the command is assigned only inside this class, and here only
        /// in the constructor.
        /// </summary>
        public System.Windows.Input.ICommand MainPageKioskPressedCommand
        {
            get { return _MainPageKioskPressedCommand; }
            private set
            {
                if (Equals(_MainPageKioskPressedCommand, value)) return;

                _MainPageKioskPressedCommand = value;
                OnPropertyChanged("MainPageKioskPressedCommand");
            }
        }
        public System.Windows.Input.ICommand VersionCheckCommand
        {
            get { return _VersionCheckCommand; }
            private set
            {
                if (Equals(_VersionCheckCommand, value)) return;

                _VersionCheckCommand = value;
                OnPropertyChanged("VersionCheckCommand");
            }
        }
        public System.Windows.Input.ICommand MainPagePOSwizardPressedCommand { get; set; }
        public System.Windows.Input.ICommand RatePressedCommand { get; set; }
        public System.Windows.Input.ICommand SelectCRPCommand
        {
            get { return _SelectCRPCommand; }
            private set
            {
                if (Equals(_SelectCRPCommand, value)) return;

                _SelectCRPCommand = value;
                OnPropertyChanged("SelectCRPCommand");
            }
        }
        #endregion

        #region Method Declaration
        public DashboardViewModel()
        {
            // Any exception is logged and not rethrown, so the view model can still be built half
            // initialised. The commands are assigned before the data loading, so a failure there
            // still leaves them set.
            try
            {
                ServiceLocator.Logger.Information("DashboardViewModel constructor start");
                // The async lambdas are not awaited by Command, so KioskAsync and VersionCheckAsync
                // log their exceptions and do not rethrow them.
                MainPageKioskPressedCommand = new Microsoft.Maui.Controls.Command(async () => await KioskAsync(true));
                VersionCheckCommand = new Microsoft.Maui.Controls.Command(async () => await VersionCheckAsync());
                MainPagePOSwizardPressedCommand = new Microsoft.Maui.Controls.Command(async () => await ServiceLocator.PopupService.Display(new Views.Popups.SetupWizardPopupView()));
                // Enables all four buttons before any loading starts, so they are enabled even if
                // a later step in the constructor throws.
                Reset();
                // The timestamp is stored in UTC, and KioskAsync and VersionCheckAsync refresh it
                // the same way.
                Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                Title = "DashboardViewModel";
                ServiceLocator.Logger.Information(Title + " Initialize Start");
                POSDeviceNumber = Setting.Settings.POSName;
                AppVersion = "POS Version " + SettingsService.GetDisplayVersion();
                // GetValues already downloads POS config and sets the version and transaction
                // statuses. The steps below run some of that work again after the metadata
                // download.
                GetValues();
                ServiceLocator.Logger.Information("Getting Participants");
                Participants = App.App.Database.GetContainerReturnPoints();
                // Overwrites the status text that GetValues has just set, using the constructor's
                // own casing.
                ReferencedDataStatus = "Reference data status - OK";

                // get metadata
                ServiceLocator.Logger.Information("Getting Meta data from dashboard");
                // Runs before GetVersionStatus, so the version comparison that follows reads
                // whatever metadata this download stored.
                SyncReferenceDataService.ProcessDataDownload(SyncTable.MetaData);

                GetVersionStatus();

                ServiceLocator.Logger.Information("Getting Transaction Upload Status");
                GetTransactionUploadStatus();
                
                // Register for refresh messages
                MessagingService.Instance.Subscribe<string, string>(
                    "CounterViewModel",
                    "QuantityUpdated",
                    async (sender, arg) =>
                    {
                        // The handler does not await anything. Task.Run starts GetValues on the
                        // thread pool and discards the task, so the property changes it causes are
                        // raised from that thread.
                        _ = System.Threading.Tasks.Task.Run(() => GetValues());
                    });

                // Handles the sync screen's metadata message the same way, recomputing totals and
                // statuses in the background.
                MessagingService.Instance.Subscribe<string, string>(
                    "SyncViewModel",
                    "MetadataUpdated",
                    async (sender, arg) =>
                    {
                        _ = System.Threading.Tasks.Task.Run(() => GetValues());
                    });
                
                ServiceLocator.Logger.Information("DashboardViewModel constructor end");
            }
            catch (Exception ex)
            {
                // Only the log records the failure. The caller still receives the partly
                // initialised view model.
                ServiceLocator.Logger.Information("Dashboard veiw model crash");
                ServiceLocator.Logger.Error(ex, "failed");
            }
        }

        /// <summary>
        /// Turns all four button flags on. Each setter raises a notification only when the flag was
        /// false.
        /// </summary>
        public void Reset()
        {
            this.btnSetupPOSEnabled = true;
            this.btnKioskModeEnabled = true;
            this.btnRateEnabled = true;
            this.buttonVersionUpdateEnabled = true;
        }

        /// <summary>
        /// Public entry point for recomputing only the transaction status.
        /// GetTransactionUploadStatus catches its own exceptions, so this catch sees only what
        /// escapes that method.
        /// </summary>
        public void TransactionSync()
        {
            try
            {
                GetTransactionUploadStatus();
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "TransactionSync failed");
            }
        }
        /// <summary>
        /// The checks run in priority order: failed uploads give "Errors", then incomplete
        /// container uploads give "Incomplete", and otherwise the "OK" set first remains. For
        /// example, 0 failed and 2 incomplete container tasks give "Incomplete". If the failed-task
        /// query returns null, the Count access throws and the status becomes "Unknown".
        /// </summary>
        private void GetTransactionUploadStatus()
        {
            try
            {
                TransactionSyncStatus = "Transaction sync status - OK";

                if (App.App.Database.GetUploadTaskByStatus("Failed").Count > 0)
                {
                    TransactionSyncStatus = "Transaction sync status - Errors";
                    return;
                }

                if (GetIncompleteCount() > 0)
                {
                    TransactionSyncStatus = "Transaction sync status - Incomplete";
                    return;
                }



            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "GetTransactionUploadStatus() error swallowed");
                TransactionSyncStatus = "Transaction sync status - Unknown";
            }
        }

        /// <summary>
        /// Counts incomplete upload tasks that have a non-empty payload and whose type is not
        /// HEARTBEAT, compared in upper case. For example, a heartbeat task, a task with an empty
        /// payload and one container task give 1. Any exception is logged and turned into 0, which
        /// makes the caller report "OK".
        /// </summary>
        private int GetIncompleteCount()
        {
            try
            {
                int incompleteCount = 0;
                var incompleteTasks = App.App.Database.GetUploadTaskByStatus("Incomplete");
                if (incompleteTasks != null)
                {
                    // make sure to count only containers payload - ignoring heartbeat
                    foreach (POSUploadTask putask in incompleteTasks)
                    {
                        // The && short-circuits, so Type is read only for tasks that carry a
                        // payload.
                        if (!string.IsNullOrEmpty(putask.RequestPayload) && putask.Type.ToUpper() != "HEARTBEAT")
                        {
                            incompleteCount = incompleteCount + 1;
                        }
                    }
                }

                return incompleteCount;
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "GetIncompleteCount() error swallowed");
                return 0;
            }
        }

        /// <summary>
        /// Compares the values VersionValue returns for the installed version and for the metadata
        /// version. Equal or higher counts as up to date. Missing metadata gives "Unknown". There
        /// is no catch here, so database errors reach the caller, and the constructor and GetValues
        /// both log them.
        /// </summary>
        private void GetVersionStatus()
        {
            var version = App.App.Database.GetMetaData();
            if (version != null)
            {
                if (VersionValue(Setting.Settings.POSVersion) >= VersionValue(version.versionNumber))
                {
                    VersionUpdateStatus = "Version update status - OK";
                    return;
                }

                VersionUpdateStatus = "Update Available. Click Here.";
                return;
            }

            VersionUpdateStatus = "Version update status - Unknown";

        }

        /// <summary>
        /// Maps full material names to shorter display labels, for example "Liquid Paper Board" to
        /// "LPB". Any other input, null included, falls through to default and is returned
        /// unchanged.
        /// </summary>
        private string AbbreviateLabel(string inVal)
        {
            switch (inVal)
            {
                case "Glass - Mixed":
                    return "Mixed Glass";
                case "Aluminium":
                    return "Aluminium";
                case "PET - Clear":
                    return "Pet Clear";
                case "PET - Colour":
                    return "Pet Color";
                case "PET - White":
                    return "Pet White";
                case "HDPE":
                    return "HDPE";
                case "Liquid Paper Board":
                    return "LPB";
                case "Steel":
                    return "Steel";
                case "Other Materials":
                    return "Other";
                case "Ineligible Containers":
                    return "Ineligible";
                default:
                    return inVal;
            }

        }

        /// <summary>
        /// Builds "#RRGGBB" from two uppercase hex digits per channel and drops alpha. For example,
        /// R=255, G=128, B=0 gives "#FF8000". If an exception occurs, the empty string set at the
        /// start is returned.
        /// </summary>
        private static string HexConverter(System.Drawing.Color c)
        {
            string colorHex = string.Empty;

            try
            {
                colorHex = "#"+ c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Information("Error swallowed in HexConverter :" + ex.Message);

            }

            return colorHex;
        }

        /// <summary>
        /// The SimulateOffline setting is checked first, so it reports offline even when a
        /// connection exists. Internet and Local access count as online, and every other
        /// NetworkAccess value counts as offline.
        /// </summary>
        private bool CheckNetwork()
        {
            if (Setting.Settings.SimulateOffline)
                return false;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                return true;
            if (Connectivity.NetworkAccess == NetworkAccess.Local)
                return true;
            return false;
        }

        /// <summary>
        /// Refreshes the daily totals, the location name and all three status lines. Every
        /// exception is logged and swallowed, so callers, including the background message
        /// handlers, never see a failure.
        /// </summary>
        public void GetValues()
        {
            try
            {
                ServiceLocator.Logger.Information($"GetValues() start", true);

                // Compares only the day of the month. The stored totals are shown whenever the
                // stored day number equals today's. Otherwise the display shows zeros while the
                // stored settings stay unchanged.
                if (Setting.Settings.TranscationDay != DateTime.Now.Day)
                {
                    // reset to zero for today
                    NumberOfContainersToday = "0";
                    ValueToday = "$0.00";
                }
                else
                {
                    NumberOfContainersToday = Setting.Settings.DailyQuantity.ToString();
                    // The fixed en-US culture gives a "$" sign and two decimals whatever the
                    // device culture is. For example, 12.5 shows as "$12.50".
                    ValueToday = string.Format(new CultureInfo("en-US"), "{0:C}", Setting.Settings.DailyValue);

                }

                LocationText = Setting.Settings.ContainerReturnPointName;

                ServiceLocator.Logger.Information("GetValues() - getting meta data ");
                SyncReferenceDataService.ProcessDataDownload(SyncTable.POSConfig);

                // Set after the POS config download call returns, without reading any result from
                // it.
                ReferencedDataStatus = "Reference Data Status - OK";

 
                ServiceLocator.Logger.Information("GetValues() - GetVersionStatus() ");
                GetVersionStatus();


                ServiceLocator.Logger.Information("GetValues() - GetTransactionUploadStatus() ");
                GetTransactionUploadStatus();

               

            }
            catch (Exception ex)
            {
                // Error swallowed.
                ServiceLocator.Logger.Error(ex, "GetValues error swallowed");
            }
            finally
            {
                // Runs on success and on failure, so every "start" log line has a matching
                // "ended".
                ServiceLocator.Logger.Information($"GetValues() ended");
            }

        }


        /// <summary>
        /// Marks the app as in kiosk mode before showing the kiosk popup. This method never clears
        /// the flag. Errors are logged and not rethrown, because the command does not await the
        /// task.
        /// </summary>
        public async Task KioskAsync(bool showKiosk = false)
        {
            try
            {
                Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                Setting.Settings.InKioskMode = true;
                var popup = new LaunchKiosk();
                await ServiceLocator.PopupService.Display(popup);
                
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "method failed");
            }
        }

        private async Task VersionCheckAsync()
        {
            try
            {
                Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

                ServiceLocator.Logger.Information("Navigate to VersionCheckAsync()");
               
                // Disabled before the download and popup, so repeated taps cannot open a second
                // version popup while this one is in progress.
                buttonVersionUpdateEnabled = false;
                SyncReferenceDataService.ProcessDataDownload(SyncTable.POSConfig);

                var version = App.App.Database.GetMetaData();
                if (version != null)
                {
                    
                    // Records only the date part of the time of the version check.
                    Setting.Settings.VersionCheckTime = System.DateTime.Now.Date;

                    // Marks that a popup is showing. Vcpage_Disappearing clears this flag.
                    Setting.Settings.ShowingPopup = true;
                    ServiceLocator.Logger.Information("Version Check Time set to " + Setting.Settings.VersionCheckTime.ToString());

                    var page = new VersionCheckPopupView(version);
                    // Subscribes before the popup is displayed, so the handler is attached before
                    // the popup can disappear.
                    page.Disappearing += Vcpage_Disappearing;
                    await ServiceLocator.PopupService.Display(page);

                }
                else
                {
                    // With no metadata there is no popup, and so no Disappearing event to enable
                    // the button again. It is enabled here instead.
                    buttonVersionUpdateEnabled = true;
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex,"VersionCheckAsync");
                // Enables the button again on failure, so a failed check does not leave it
                // disabled.
                buttonVersionUpdateEnabled = true;
            }
        }

        /// <summary>
        /// Casts the sender to the popup type and removes this handler, so it runs once for each
        /// popup. It then enables the version button again and clears the popup flag.
        /// </summary>
        private void Vcpage_Disappearing(object sender, EventArgs e)
        {
            var vcp = (VersionCheckPopupView)sender;
            vcp.Disappearing -= Vcpage_Disappearing;
            this.buttonVersionUpdateEnabled = true;
            Setting.Settings.ShowingPopup = false;
        }

        /// <summary>
        /// Forwards to OnPropertyChanged. The setters call both this method and OnPropertyChanged,
        /// so each change is announced twice under the same name.
        /// </summary>
        private void PropertyChanged(String propertyName)
        {
            OnPropertyChanged(propertyName);
        }
        #endregion

    }
}
