using System.Net;
using System.Text.RegularExpressions;
using AsyncAwaitBestPractices;
using BELVADOR.Dtos.RequestDtos;
using BELVADOR.Dtos.ResponseDtos;
using BELVADOR.Model.Models;
using BELVADOR.Model.Network.Util;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.ViewModels;
using BELVADOR.Views.Popups;
using Newtonsoft.Json.Linq;
using SQLite;

namespace BELVADOR.App;

/// <summary>
/// The parts of the enrolment page its code-built layout and handlers use but did not hold: its state, services and
/// tables, the sign-on with the e-mail address and password entered, and the end of the enrolment (the device's
/// settings saved, DeviceLaunch next).
/// </summary>
public partial class DeviceRegistration61
{
    // Shown and hidden with the steps; the code-built layout has no place for them.
    private readonly Grid gridLeftNav = new Grid { IsVisible = false };
    private readonly Frame Frame2 = new Frame();
    private readonly Image img5a = new Image();

    private DeviceRegistration61ViewModel vmDR => BindingContext as DeviceRegistration61ViewModel;
    private readonly JsServices _jsService = new JsServices();
    private readonly HttpService _httpService = new HttpService();
    private readonly DeviceSettingsService devSettings = new DeviceSettingsService();

    private string _endpointUrl;
    private string accessToken;
    private RegisterDeviceRequest regPayload = new RegisterDeviceRequest();
    private RegisterDeviceResponse registerDeviceResponse;
    private string collectionId;
    private string strResult;
    private bool isRegistrationComplete;
    private bool btnNavRequested;
    private string schemeSettingsJson;

    private static SQLiteConnection mLanguagesDB => EnrolmentStore.Connection;
    private static SQLiteConnection mImagePropertiesDB => EnrolmentStore.Connection;
    private static SQLiteConnection mBannersDB => EnrolmentStore.Connection;
    private static SQLiteConnection mCountriesDB => EnrolmentStore.Connection;
    private static SQLiteConnection mHtmlPagesDB => EnrolmentStore.Connection;
    private static SQLiteConnection mSurveyAnswersDB => EnrolmentStore.Connection;
    private static SQLiteConnection mScreenSurveyCriteriaDB => EnrolmentStore.Connection;
    private static SQLiteConnection mStandardTranslationsDB => EnrolmentStore.Connection;
    private static SQLiteConnection mSystemParamsDB => EnrolmentStore.Connection;
    private static SQLiteConnection mSurveyTranslationsDB => EnrolmentStore.Connection;
    private static SQLiteConnection mSurveyQuestionsDB => EnrolmentStore.Connection;
    private static SQLiteConnection mThemeColorsDB => EnrolmentStore.Connection;
    private static SQLiteConnection mThemeFilesDB => EnrolmentStore.Connection;
    private static SQLiteConnection mSystemSettingsDB => EnrolmentStore.Connection;

    /// <summary>
    /// Loads the scheme settings file for the device's environment and state (a server address already set is
    /// kept), shows the environment, and puts the licence text with its tick on the first step.
    /// </summary>
    private async Task LoadEnrolmentSettingsAsync()
    {
        try
        {
            schemeSettingsJson = await FileSystemUtilities.ReadMauiAssetAsStringAsync(StringHelper.appSettingFile);
            var serverIP = Settings.ServerIP;
            await StaticSettingsFactory.GetSettingsForEnvironmentAsync(schemeSettingsJson, Settings.POSEnvironment, Settings.POSState);
            if (!string.IsNullOrEmpty(serverIP))
                Settings.ServerIP = serverIP;
            StringHelper.stateId = Settings.POSState;
            Preferences.Set(StringConstants.TargetEnv, Settings.POSEnvironment);
            btnEnvName.Text = $"{Settings.POSEnvironment} Version {Settings.POSVersion}";

            var terms = await FileSystemUtilities.ReadMauiAssetAsStringAsync(Settings.TermsFile);
            txtDisclaimer.Text = WebUtility.HtmlDecode(Regex.Replace(terms, "<[^>]+>", "")).Trim();
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "DeviceRegistration61 - loading the enrolment settings failed");
            if (string.IsNullOrEmpty(txtDisclaimer.Text))
                txtDisclaimer.Text = "The licence terms are published at " + Settings.TermsConditionsURL;
        }
        gridChooseState.IsVisible = true;
    }

    /// <summary>
    /// True when the scheme settings file offers more than one environment (the server is then asked on its API
    /// paths).
    /// </summary>
    private bool Configure(string stateId, string siteId, string appSettingFile)
    {
        var entries = string.IsNullOrEmpty(schemeSettingsJson) ? 0 : JArray.Parse(schemeSettingsJson).Count;
        ServiceLocator.Logger.Information("Enrolment for {State}, site {Site}: {File} holds {Entries} environments", stateId, siteId, appSettingFile, entries);
        return entries > 1;
    }

    private void DisplayMessage(string message)
    {
        ServiceLocator.PopupService.Display(new ConfirmationPopupView("", "POS ENROLMENT", message, "OK")).SafeFireAndForget();
    }

    private int GetPreviousDisplayCount() => Math.Max(0, vmDR.DisplayCounter - 1);

    /// <summary>
    /// Signs on with the e-mail address and password the page took in: the token the scheme's server gives is the
    /// enrolment's access token. When the server refuses there is no token, and the steps that follow treat the
    /// sign-on as failed. Once signed on, or before anything was entered, it does nothing.
    /// </summary>
    private async Task StartListenerAsync()
    {
        if (!string.IsNullOrEmpty(_jsService.AccessToken) || string.IsNullOrEmpty(vmDR.EmailAddress))
            return;
        var result = await HttpClientUtil.ProcessLoginAsync(vmDR.EmailAddress, vmDR.Password, false);
        _jsService.SecurityAuditManual = $"Enrolment sign-on with e-mail and password by {vmDR.EmailAddress}: {result}";
        if (result != "OK")
        {
            _jsService.AccessToken = null;
            PasswordError.Text = result;
            return;
        }
        _jsService.AccessToken = Settings.Token;
        vmDR.AccessToken = Settings.Token;
        accessToken = Settings.Token;
    }

    private void UserName_TextChanged(object sender, TextChangedEventArgs e)
    {
        PasswordError.Text = string.Empty;
        Password_TextChanged_1(sender, e);
    }

    private void imgEnrolment1_Clicked(object sender, EventArgs e)
    {
        DisplayMessage($"{Settings.POSEnvironmentName} ({Settings.POSState}), version {Settings.POSVersion}. Server: {Settings.ServerIP}");
    }

    /// <summary>
    /// Keeps the return point chosen as the source of the registration. The first one is chosen for the user when
    /// the list arrives, before it is shown: it is only noted, and the list is left without a selection so that the
    /// user's own choice, whichever it is, comes through. A choice on the list shown registers the device and
    /// finishes the enrolment; if the registration fails the list is shown again.
    /// </summary>
    private async void EnsureCrpSource(Participant participant)
    {
        if (participant == null)
            return;
        collectionId = participant.CollectionId;
        StringHelper.siteId = participant.ExternalReference;
        if (!Frame3.IsVisible)
        {
            // After this selection has been handled, not inside it.
            Dispatcher.Dispatch(() => listParticipants.SelectedItem = null);
            return;
        }

        try
        {
            await ProdInstallationSelectionSuccess();
            var result = await RegisterDeviceSimplified();
            if (result != "1" || !isRegistrationComplete || string.IsNullOrEmpty(registerDeviceResponse?.DeviceId))
            {
                Frame4.IsVisible = false;
                Frame3.IsVisible = true;
                listParticipants.SelectedItem = null;
                DisplayMessage("Registration process failed.  Error Code: 230.");
                return;
            }

            lblProgressMessage1.Text = "Downloading the settings of this POS...please wait";
            await FinishEnrolmentAsync();
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "DeviceRegistration61 - enrolment failed");
            DisplayMessage("Registration process failed.  Error Code: 230.");
        }
    }

    /// <summary>
    /// The end of the enrolment: the scheme settings of the device's environment and state are loaded (the server
    /// address stays the one the registration gave), the device is marked enrolled, the settings are saved, and
    /// DeviceLaunch follows.
    /// </summary>
    private async Task FinishEnrolmentAsync()
    {
        var serverIP = Settings.ServerIP;
        var json = await FileSystemUtilities.ReadMauiAssetAsStringAsync(StringHelper.appSettingFile);
        await StaticSettingsFactory.GetSettingsForEnvironmentAsync(json, Settings.POSEnvironment, Settings.POSState);
        Settings.ServerIP = serverIP;
        Settings.DeviceEnrolled = true;
        SettingsService.SaveSettings();
        // The reference tables DeviceLaunch downloads the employees into.
        SyncReferenceDataService.CheckReferenceData();
        ServiceLocator.Logger.Information("Device {POSID} enrolled for {CRP} on {Server}", Settings.POSID, Settings.ContainerReturnPoint, Settings.ServerIP);

        lblProgressMessage1.Text = "Enrolment complete";
        MainThread.BeginInvokeOnMainThread(() => Application.Current.MainPage = new NavigationPage(new DeviceLaunch()));
    }
}
