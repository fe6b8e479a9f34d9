/*
 * A popup for signing a device in. It first shows a registration page in a web view, and the
 * continue button switches that view to a login page. Sign-in succeeds in one of two ways: the
 * page script reports a successful JSON payload with an access token, or the typed credentials are
 * checked through HttpClientUtil and the POS device is then registered. Both paths write to the
 * static Settings and close the popup through ServiceLocator.PopupService.
 */
using System;
using System.Threading.Tasks;
using BELVADOR.DTO;
using BELVADOR.Model.Network.Util;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.ViewModels;
using MauiPopup.Views;
using Microsoft.Maui.Platform;

namespace BELVADOR.Views.Popups;

public partial class LoginUserPopupView : BasePopupPage
{
    Func<string, Task<string>> _evaluateJavascript = null;
    AccessTokenJSON accessTokenJSON = new AccessTokenJSON();

    public LoginUserPopupView()
    {
        InitializeComponent();

        jsExampleWebView.Source = Settings.DeviceRegistrationURL;
        jsExampleWebView.JavaScriptAction += JsExampleWebView_JavaScriptAction;
    }

    /// <summary>
    /// Handles messages posted by the page script. A payload such as
    /// {"success":true,"accessToken":"abc"} passes both checks, because Newtonsoft matches property
    /// names case-insensitively by default.
    /// </summary>
    private void JsExampleWebView_JavaScriptAction(object sender, App.Views.DeviceRegistration.JavaScriptActionEventArgs e)
    {
        var payloadString = e.Payload;
        var payLoadJSON = Newtonsoft.Json.Linq.JObject.Parse(e.Payload);

        // The word must appear in the raw payload text, and the parsed Success value must be
        // true.
        if (e.Payload.Contains("success") && Newtonsoft.Json.JsonConvert.DeserializeObject<AccessTokenJSON>(e.Payload)?.Success == true)
        {
            Settings.Token = "";
            this.accessTokenJSON = Newtonsoft.Json.JsonConvert.DeserializeObject<AccessTokenJSON>(e.Payload);
            Settings.Token = this.accessTokenJSON.AccessToken;
            Settings.LastLoginTime = System.DateTime.Now;
            // Passing null returns no result to whoever opened the popup.
            ServiceLocator.PopupService.Close(null);
        }
    }

    public Func<string, Task<string>> EvaluateJavascript
    {
        get => _evaluateJavascript;
        set
        {
            // Equals compares delegates by target and method, so assigning the same handler again
            // raises no change notification.
            if (Equals(_evaluateJavascript, value))
            {
                return;
            }

            _evaluateJavascript = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Hides the first frame and the button, shows the second frame and loads the login page into
    /// the same web view.
    /// </summary>
    private void btnContine_Clicked(object sender, EventArgs e)
    {
        btnContine.IsVisible = false;
        jsExampleWebView.Source = Settings.LoginURL;
        Frame1.IsVisible = false;
        Frame2WinUI.IsVisible = true;
    }

    private void UserName_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Editing either field clears the last error shown.
        PasswordError.Text = string.Empty;
    }

    private void Password_TextChanged_1(object sender, TextChangedEventArgs e)
    {
        PasswordError.Text = string.Empty;
    }

    private class AccessTokenJSON
    {
        private string accessToken;
        private bool success;

        public string AccessToken { get => accessToken; set => accessToken = value; }
        public bool Success { get => success; set => success = value; }
    }

    private void btnLogin_Clicked(object sender, EventArgs e)
    {
        try
        {
            ProcessLogin();
        }
        catch (Exception)
        {

            throw;
        }
    }

    private void ProcessLogin()
    {
        try
        {
            // Secret and token are cleared before the attempt, so a failed login leaves both
            // empty.
            Settings.LastError = string.Empty;
            PasswordError.Text = string.Empty;
            Settings.Secret = "";
            Settings.Token = "";
            var loginValid = false;

            // will stop working if RunSync is used.
            loginValid = Task.Run(() => ProcessLoginAsync(UserName.Text, Password.Text)).Result == "OK";
            // Only the exact reply "OK" counts as a valid login. Any other reply shows the error
            // and stops before registration.
            if (!loginValid)
            {
                PasswordError.Text = "Invalid user ID or password entered (case sensitive)";
                return;
            }

            // The login time is recorded only after a valid reply.
            Settings.LastLoginTime = DateTime.Now;
            RegisterPOS();
            ServiceLocator.PopupService.Close(null);
        }
        catch (Exception)
        {

            throw;
        }
    }

    private void RegisterPOS()
    {
        try
        {
            // Blocks on the registration request. A null response returns before any POS field is
            // set or saved.
            var task = Task.Run(() => SyncReferenceDataService.GetPOSDeviceRegistrationResponseAsync());
            POSDeviceRegistrationResponse X = task.Result;

            if (X == null) return;

            Settings.POSID = X.Id.ToString();
            Settings.POSName = X.Name;
            Settings.Secret = X.Secret;
            Settings.DeviceType = X.Type;
            // Refunds are switched on for every saved registration, whatever the response holds.
            Settings.RefundsEnabled = true;
            SettingsService.SaveSettings();
        }
        catch (Exception)
        {

            throw;
        }
    }

    private async Task<string> ProcessLoginAsync(string username, string password)
    {
        try
        {
            return await HttpClientUtil.ProcessLoginAsync(username, password, false);
        }
        catch (Exception)
        {
            throw;
        }
    }
}
