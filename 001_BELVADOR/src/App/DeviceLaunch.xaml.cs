/*
 * Sets up the launch dashboard of a point-of-sale device, hosts the sign-in control and, once
 * sign-in succeeds, downloads reference data step by step before switching the app to the main
 * page. The constructor fills labels and tile images from Settings and hides the options that
 * settings turn off. After that, the sign-in control's property changes drive everything.
 * GetReferenceDataAsync runs a fixed series of fetches, each followed by a progress record and a
 * tile recolour, so tiles take the main colour one by one as steps finish. VersionValue turns
 * version strings into numbers, both to gate the collect option and to report whether an update
 * exists.
 */
using BELVADOR.App.Controls;
using BELVADOR.Enum;
using BELVADOR.Model.DTO;
using BELVADOR.Services;
using BELVADOR.Setting;
using Microsoft.Maui.Controls;
using NodaTime;
using NodaTime.Extensions;
using Sentry;
using static BELVADOR.App.UI.Services.Utils;
using VocabularyServiceFactory = BELVADOR.App.UI.Services.VocabularyServiceFactory;
using Settings = BELVADOR.Setting.Settings;

namespace BELVADOR.App;

public partial class DeviceLaunch : ExtendedContentPage
{
    /// <summary>
    /// Sign-in control shown inside frameAuth; its Autheticated and NotAutheticated flags decide
    /// whether the page loads data or exits.
    /// </summary>
    public Auth auth;
    /// <summary>
    /// Page-local guard, separate from auth.Autheticated, so the sign-in success path starts at
    /// most once while it is set.
    /// </summary>
    private bool isAutheticated;

    public DeviceLaunch()
    {
        try
        {
            InitializeComponent();

            auth = new Auth();
            // The handler is attached after the control is placed, so every property change it
            // raises from now on reaches Auth_PropertyChanged.
            frameAuth.Content = auth;
            auth.PropertyChanged += Auth_PropertyChanged;

            lblPOSDeviceNumber.Text = Settings.POSName;
            lblAppVersion.Text = "POS Version " + SettingsService.GetDisplayVersion();
            lblCurrentlocation.Text = Settings.ContainerReturnPointName;
            // Daily totals start at zero here and are filled from Settings only after reference
            // data has loaded.
            lblNumberOfContainersToday.Text = "0";
            lblValueToday.Text = "$0.00";

            SetTransactionTypes();

            imgDashboard.Source = "lorvodor_logo" + Settings.ImageSuffix + ".png";
            imgCounter.Source = "counter" + Settings.ImageSuffix + ".png";
            imgBagDrop.Source = "bagdrop" + Settings.ImageSuffix + ".png";
            // When the state abbreviation is "WA", a "_wa" variant of the collect image is used;
            // all other states share one file name.
            imgCollect.Source = Settings.POSStateAbbrev == "WA"
                ? "collect" + Settings.ImageSuffix + "_wa.png"
                : "collect" + Settings.ImageSuffix + ".png";
            imgBins.Source = "bins" + Settings.ImageSuffix + ".png";
            imgManifest.Source = "manifest" + Settings.ImageSuffix + ".png";
            imgReports.Source = "reports" + Settings.ImageSuffix + ".png";
            imgSync.Source = "sync" + Settings.ImageSuffix + ".png";
            imgSettings.Source = "settings" + Settings.ImageSuffix + ".png";
            imgUser.Source = "account" + Settings.ImageSuffix + ".png";

            // The bag drop label comes from state-specific vocabulary rather than a fixed string,
            // upper-cased to match the other tiles.
            var vocabulary =
                UI.Services.VocabularyServiceFactory.GetInstance().GetVocabularyForCurrentState();

            labelBagdrop.Text = vocabulary.BagDrop.ToUpper();

            // The employee fetch starts here without being awaited, so building the page does not
            // wait for the network; it runs only when there is internet access and offline
            // simulation is off.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet && !Settings.SimulateOffline)
                SyncReferenceDataService.GetEmployeesAsync(0);
        }
        catch (Exception e)
        {
            throw;
        }
    }

    /// <summary>
    /// Widens the grid column of each enabled transaction type to 9 star units and collapses rows
    /// for features this device does not use.
    /// </summary>
    private void SetTransactionTypes()
    {
        if (Settings.CounterTransactionType)
        {
            gridOptions.ColumnDefinitions[1].Width = new GridLength(9, GridUnitType.Star);
        }

        if (Settings.BagdropTransactionType)
        {
            gridOptions.ColumnDefinitions[2].Width = new GridLength(9, GridUnitType.Star);
        }

        // Collect also needs a POS version of at least 6.1.0, which VersionValue turns into 6*1000
        // + 1*100 + 0 = 6100.
        if (Settings.CollectTransactionType && VersionValue(Settings.POSVersion) >= VersionValue("6.1.0"))
        {
            gridOptions.ColumnDefinitions[3].Width = new GridLength(9, GridUnitType.Star);
        }

        if (!Settings.BagdropTransactionType)
        {
            // With bag drop turned off, the kiosk row is collapsed to zero height and its frame
            // hidden.
            gridDashboardx.RowDefinitions[4].Height = 0;
            frameKioskMode.IsVisible = false;
        }

        if (Settings.IsMDMdevice)
        {
            // MDM devices hide the version update row.
            gridDashboardx.RowDefinitions[2].Height = 0;
            frameVersionUpdateStatus.IsVisible = false;
        }
    }

    /// <summary>
    /// Reads the stored metadata, which GetReferenceDataAsync refreshes just before calling this,
    /// and sets the update button text from the version comparison.
    /// </summary>
    private void GetVersionStatus()
    {
        var metaData = App.Database.GetMetaData();
        if (metaData != null)
        {
            // An installed version equal to or newer than the published one counts as up to date;
            // for example 6.2.0 (6200) against 6.1.5 (6105) reports OK.
            if (VersionValue(Settings.POSVersion) >= VersionValue(metaData.versionNumber))
                buttonVersionUpdateStatus.Text = "Version update status - OK";
            else
                buttonVersionUpdateStatus.Text = "Update Available. Click Here.";

            return;
        }

        // No metadata row means the published version is not known.
        buttonVersionUpdateStatus.Text = "Version update status - Unknown";
    }

    /// <summary>
    /// Turns a three-part "major.minor.patch" string into major*1000 + minor*100 + patch, so
    /// "6.1.0" gives 6100. Any other part count, or a part that fails int.Parse, gives 0 and the
    /// parse error is logged.
    /// </summary>
    public int VersionValue(string VersionString)
    {
        try
        {
            var VersionStringPart = VersionString.Split('.');
            if (VersionStringPart.Length == 3)
                return int.Parse(VersionStringPart[0]) * 1000 + int.Parse(VersionStringPart[1]) * 100 +
                       int.Parse(VersionStringPart[2]);

            return 0;
        }
        catch (Exception e)
        {
            ServiceLocator.Logger.Error(e, "VersionValue method failed");
            return 0;
        }
    }

    /// <summary>
    /// Handles every property change raised by the sign-in control, so the flag makes sure the
    /// download and the page switch run only once, even if more changes arrive after sign-in
    /// succeeds. If the download fails, the flag is cleared so a later change can try again.
    /// </summary>
    private async void Auth_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (auth.Autheticated && !isAutheticated)
        {
            isAutheticated = true;
            // The employee name is trimmed before it goes into the welcome text.
            auth.UpdateInstructionText("Welcome " + Settings.CurrentEmployeeName.Trim() +
                                       ",  your login was successful");
            try
            {
                await GetReferenceDataAsync();
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "GetReferenceDataAsync failed after sign-in");
                isAutheticated = false;
                return;
            }
            // The whole page stack is replaced, so this launch page is not left behind the main
            // page.
            Application.Current.MainPage = new NavigationPage(new MainPage());
        }

        // This check runs on every property change, independently of the success branch above.
        if (auth.NotAutheticated)
        {
            ExitApp("User not authenticated");
        }
    }

    private async Task GetReferenceDataAsync()
    {
        try
        {
            // Shown progress relies on order: each step sets instruction text, awaits one fetch,
            // records progress under its key and then recolours the tile it stands for.
            gridOptions.BackgroundColor = Color.FromArgb(Settings.ApplicationMainColor);
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();
            // Offline, or with offline simulation on, the whole load is skipped, yet the caller
            // still switches to the main page once this returns.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet && !Settings.SimulateOffline)
            {
                if (Settings.OnlineCSEnabled)
                {
                    // Bay counts and bins are fetched only when online CS is enabled, before the
                    // general reference data.
                    await SyncOCSService.FetchAndUpdateBayCountAsync();
                    await SyncOCSService.GetBinsAsync(false, true);
                }

                auth.UpdateInstructionText("Starting POS");
                auth.UpdateInstructionText("Building database tables");
                SyncReferenceDataService.CheckReferenceData();

                imgDashboard.Source = "lorvodor_logo_white" + Settings.ImageSuffix + ".png";
                imgDashboard.BackgroundColor = Color.FromArgb(Settings.ApplicationMainColor);

                auth.UpdateInstructionText("Initialising counter transactions");
                await SyncReferenceDataService.GetSchemeParticipantsAsync(0);
                SyncReferenceDataService.UpdateProgress("ContainerReturnPoint");
                SetControlColours(imgCounter, boxCounter, labelCounter, "counter_white.png");

                auth.UpdateInstructionText("Initialising bag drop Transactions");
                await SyncReferenceDataService.GetPhotoIdTypesAsync(0);
                SyncReferenceDataService.UpdateProgress("PhotoIdType");
                SetControlColours(imgBagDrop, boxBagdrop, labelBagdrop, "bagdrop_white.png");

                auth.UpdateInstructionText("Updating new member relationships");
                await SyncReferenceDataService.GetNewRelationshipsAsync();
                SyncReferenceDataService.UpdateProgress("RelationshipsDelta");
                var collectImageName = Settings.POSStateAbbrev == "WA"
                    ? "collect_white_wa.png"
                    : "collect_white.png";
                SetControlColours(imgCollect, boxCollect, labelCollect, collectImageName);

                auth.UpdateInstructionText("Initialising bins management");
                await SyncReferenceDataService.GetMaterialTypesAsync(0);
                SyncReferenceDataService.UpdateProgress("MaterialType");
                SetControlColours(imgBins, boxBins, labelBins, "bins_white.png");

                auth.UpdateInstructionText("Initialising mainfest processing");
                await SyncReferenceDataService.GetReferenceDataAsync(0);
                SyncReferenceDataService.UpdateProgress("ReferenceData");
                SetControlColours(imgManifest, boxManifest, labelManifest, "manifest_white.png");

                auth.UpdateInstructionText("Initialising reconciliation reports");
                await SyncReferenceDataService.GetEmployeesAsync(0);
                SyncReferenceDataService.UpdateProgress("Employee");
                SetControlColours(imgReports, boxReports, labelReports, "reports_white.png");

                auth.UpdateInstructionText("Initialising synchronisation");
                await SyncReferenceDataService.GetCarriersAsync(0);
                SyncReferenceDataService.UpdateProgress("Carrier");
                SetControlColours(imgSync, boxSync, labelSync, "sync_white.png");

                auth.UpdateInstructionText("Initialising settings");
                await SyncReferenceDataService.GetBagIssuesAsync(0);
                SyncReferenceDataService.UpdateProgress("BagDropIssue");
                SetControlColours(imgSettings, boxSettings, labelSettings, "settings_white.png");

                // For collect devices, a last-update value of "0" triggers a full service
                // agreement download; any other value fetches only the delta. Either way, the
                // metadata entry for the other kind is added if it does not exist yet.
                if (Settings.CollectTransactionType)
                {
                    if (Settings.LastAgreementUpdateValue == "0")
                    {
                        auth.UpdateInstructionText("Updating service agreements");
                        await SyncReferenceDataService.GetServiceAgreementsAsync();
                        SyncReferenceDataService.UpdateProgress("serviceagreement");
                        SyncReferenceDataService.AddReferenceMetadataIfNotExisted("serviceagreementdelta");
                    }
                    else
                    {
                        auth.UpdateInstructionText("Updating service agreements delta");
                        await SyncReferenceDataService.GetServiceAgreementsDeltaAsync();
                        SyncReferenceDataService.UpdateProgress("serviceagreementdelta");
                        SyncReferenceDataService.AddReferenceMetadataIfNotExisted("serviceagreement");
                    }
                }

                auth.UpdateInstructionText("Initialising user options");
                await SyncReferenceDataService.GetBinTypesAsync(0);
                SyncReferenceDataService.UpdateProgress("ShipperUnitType");
                SetControlColours(imgUser, boxUser, labelUser, "account_white.png");

                // Both sync buttons report OK as soon as the fetches above have finished without
                // throwing.
                btnReferencedDataStatus.Text = "Reference sync status - OK";
                buttonTransactionSync.Text = "Transaction sync status - OK";

                auth.UpdateInstructionText("Initialising dashboard");
                await SyncReferenceDataService.GetProcessorsAsync(0);
                SyncReferenceDataService.UpdateProgress("Processor");

                auth.UpdateInstructionText("Updating software version information");
                // Metadata is fetched before GetVersionStatus, so the version check reads the
                // freshly stored row.
                await SyncReferenceDataService.GetMetaDataAsync(false);
                SyncReferenceDataService.UpdateProgress("MetaData");

                GetVersionStatus();
                gridOptions.BackgroundColor = Color.FromArgb(Settings.ApplicationMainColor);
                auth.UpdateInstructionText("Initialising kiosk");
                // Only the day of the month is compared with the stored transaction day; on a
                // different day the totals show as zero, otherwise the stored quantity and value
                // are shown.
                if (Settings.TranscationDay != DateTime.Now.Day)
                {
                    lblNumberOfContainersToday.Text = "0";
                    lblValueToday.Text = "$0.00";
                }
                else
                {
                    lblNumberOfContainersToday.Text = Settings.DailyQuantity.ToString();
                    // The value is formatted as en-US currency whatever the device culture is, for
                    // example 12.5 becomes "$12.50".
                    lblValueToday.Text = string.Format(new System.Globalization.CultureInfo("en-US"), "{0:C}",
                        Settings.DailyValue);
                }

                framePOSDeviceNumber.BackgroundColor = Colors.White;
                frameNumberOfContainersToday.BackgroundColor = Colors.White;
                frameValueToday.BackgroundColor = Colors.White;
                frameCurrentlocation.BackgroundColor = Colors.White;
                frameReferencedDataStatus.BackgroundColor = Colors.White;
                frameVersionUpdateStatus.BackgroundColor = Colors.White;
                frameTransactionSync.BackgroundColor = Colors.White;
                auth.UpdateInstructionText("Starting POS...");

                // Sends the seconds elapsed since the stopwatch started at the top of this method
                // to Sentry as a distribution metric.
                SentrySdk.Metrics.EmitDistribution("EnrolmentSyncDuration", stopwatch.Elapsed.TotalSeconds,
                    MeasurementUnit.Duration.Second);
            }
        }
        catch (Exception e)
        {
            throw;
        }
    }

    /// <summary>
    /// Swaps a tile to its white icon and paints the image, box and label in the main colour with
    /// white text, marking that tile's step as done.
    /// </summary>
    private void SetControlColours(ImageButton img, Label box, Label label, string imageName)
    {
        img.Source = imageName;
        img.BackgroundColor = Color.FromArgb(Settings.ApplicationMainColor);
        box.BackgroundColor = Color.FromArgb(Settings.ApplicationMainColor);
        label.BackgroundColor = Color.FromArgb(Settings.ApplicationMainColor);
        label.TextColor = Colors.White;
    }

    /// <summary>
    /// Tapping the logo forwards to the sign-in control's UpdateErrorText.
    /// </summary>
    private void imgDashboard_Clicked(object sender, EventArgs e)
    {
        auth.UpdateErrorText();
    }
}
