/*
 * Drives the app's device login, employee download and enrolment pages against the scheme server
 * fixture. The constructor snapshots every public static read-write Settings property and then
 * points ServerIP at the fixture; Dispose writes the snapshot back and saves it, so later test
 * classes see the settings as they were. Page work runs through PlatformServices.Invoke, private
 * page fields are read by reflection, and buttons are pressed with IButtonController.SendClicked.
 * Each step that waits on the app goes through TestData.WaitFor with a condition.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using BELVADOR.App;
using BELVADOR.Dtos.ResponseDtos;
using BELVADOR.Model.Network.Util;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Stubs;
using BELVADOR.ViewModels;
using BELVADOR.Views.Popups;
using Microsoft.Maui.Controls;

namespace BELVADOR.Tests;

/// <summary>
/// Device login, the reference download and the enrolment against the scheme server stand-in.
/// </summary>
[Collection("app")]
public class EnrolmentTests : IClassFixture<SchemeServerFixture>, IDisposable
{
    private readonly SchemeServerFixture server;
    private readonly Dictionary<PropertyInfo, object?> savedSettings;

    public EnrolmentTests(SchemeServerFixture server)
    {
        this.server = server;
        _ = TestData.Window;
        // The enrolment page the app starts with loads the scheme settings (and their server) first.
        TestData.WaitFor(() => !string.IsNullOrEmpty(Settings.ServerIP));
        // Login and enrolment rewrite the device's settings (server, id, secret, token, return point...): the
        // other classes get them back as they were.
        savedSettings = typeof(Settings).GetProperties(BindingFlags.Public | BindingFlags.Static)
            .Where(p => p.CanRead && p.CanWrite).ToDictionary(p => p, p => p.GetValue(null));
        // This comes after the snapshot, so Dispose restores the earlier server rather than the
        // fixture's URL.
        Settings.ServerIP = server.Url;
    }

    /// <summary>
    /// The restore and SaveSettings run inside one PlatformServices.Invoke call, so every property
    /// is written back before the settings are saved.
    /// </summary>
    public void Dispose() => PlatformServices.Invoke(() =>
    {
        foreach (var (property, value) in savedSettings)
            property.SetValue(null, value);
        SettingsService.SaveSettings();
    });

    /// <summary>
    /// The default secret is the one these tests expect the server to accept for POS-1001-01; the
    /// tests pass "not-the-secret" to get a refusal.
    /// </summary>
    private static void UseSeededDevice(string secret = "eastvale-counter-secret")
    {
        Settings.POSID = "POS-1001-01";
        Settings.Secret = secret;
    }

    [Fact]
    public async Task LoginTurnsRefundsOnAndRefusedCredentialsTurnThemOff()
    {
        UseSeededDevice();
        // Token is cleared and refunds are turned off first, so the asserts below show that the
        // post itself logged in and turned refunds on.
        Settings.Token = "";
        Settings.RefundsEnabled = false;

        var accepted = await SyncTransactionService.PostRefundTransactionRequest("[]", "");

        Assert.True(accepted.Result);
        Assert.True(Settings.RefundsEnabled);
        Assert.False(string.IsNullOrEmpty(Settings.Token));

        // This reuses the same device id with a wrong secret; the refused post must give Result
        // false and "Invalid credentials", and must turn RefundsEnabled back off.
        UseSeededDevice("not-the-secret");
        var refused = await SyncTransactionService.PostRefundTransactionRequest("[]", "");

        Assert.False(refused.Result);
        Assert.Equal("Invalid credentials", refused.ErrorMessage);
        Assert.False(Settings.RefundsEnabled);
    }

    [Fact]
    public async Task EmployeeDownloadFillsTheEmployeeTable()
    {
        UseSeededDevice();

        Assert.True(await SyncReferenceDataService.GetEmployeesAsync());

        var employees = TestData.Db.GetEmployees();
        Assert.Contains(employees, e => e.posPin == "1111" && e.userName == "Sam Admin");
        // The count is exact, so one employee more or less in the download fails the test.
        Assert.Equal(3, employees.Count);
    }

    [Fact]
    public void EnrolmentStoresTheDeviceAndMarksItEnrolled()
    {
        var page = SignOn("manager@returnpoint.test", "Deposit-2024");
        var list = Field<CollectionView>(page, "listParticipants");
        // Both participants must be listed with none selected before Continue is pressed.
        TestData.WaitFor(() => PlatformServices.Invoke(() => list.ItemsSource is List<Participant> { Count: 2 } && list.SelectedItem == null));

        // Pressing Continue with nothing selected must leave the participant list showing.
        Click(page, "btnContinue");
        Assert.True(PlatformServices.Invoke(() => list.IsVisible));
        // Nothing is clicked after this: choosing CRP-1002 is expected to lead to the DeviceLaunch
        // page on its own.
        PlatformServices.Invoke(() => list.SelectedItem = ((List<Participant>)list.ItemsSource).Single(p => p.ExternalReference == "CRP-1002"));
        TestData.WaitFor(() => PlatformServices.Invoke(() => TestData.Page) is DeviceLaunch);

        Assert.StartsWith("POS-1002-", Settings.POSID);
        Assert.False(string.IsNullOrEmpty(Settings.Secret));
        Assert.Equal("CRP-1002", Settings.ContainerReturnPoint);
        Assert.Equal(server.Url, Settings.ServerIP);
        Assert.True(SettingsService.IsDeviceEnrolled());
        Assert.Equal(Settings.POSID, TestData.Db.GetPOSSetting("POSID").SettingValue);
        // .Result blocks on the login so the new id and secret can be checked in the same step.
        Assert.Equal("OK", HttpClientUtil.ProcessLoginAsync(Settings.POSID, Settings.Secret).Result);
    }

    [Fact]
    public void WrongPasswordIsRefusedAtEnrolment()
    {
        var page = SignOn("manager@returnpoint.test", "not-the-password");
        var message = Field<Label>(page, "lblProgressMessage1");
        TestData.WaitFor(() => PlatformServices.Invoke(() => message.Text ?? "").Contains("Installation did not work as expected"));

        Assert.Equal("Invalid credentials", PlatformServices.Invoke(() => Field<Label>(page, "PasswordError").Text));
        Assert.False(PlatformServices.Invoke(() => Field<Button>(page, "btnContinue").IsEnabled));
        Assert.IsType<DeviceRegistration61>(PlatformServices.Invoke(() => TestData.Page));
    }

    [Fact]
    public async Task ContinueAfterRefusedCredentialsRegistersThePOSAgain()
    {
        UseSeededDevice("not-the-secret");
        (Settings.RefundsEnabled, Settings.ShowFullSyncWarning, Settings.ContainerReturnPoint) = (false, false, "CRP-1001");
        // The view model is built on the UI thread. Its Bins command must show a yes/no popup, and
        // answering No must open the login popup.
        var menu = PlatformServices.Invoke(() => new MainPageViewModel());
        PlatformServices.Invoke(() => menu.BinsPressedCommand.Execute(null));
        TestData.WaitFor(() => TestData.Page is YesNoPopupView);
        PlatformServices.Invoke(() => ((YesNoPopupViewModel)TestData.Page.BindingContext).NoCommandPressed.Execute(null));
        TestData.WaitFor(() => TestData.Page is LoginUserPopupView);
        var login = TestData.Page;

        // "btnContine" is the page's field name as it stands; a corrected spelling would not be
        // found.
        Click(login, "btnContine");
        PlatformServices.Invoke(() => (Field<Entry>(login, "UserName").Text, Field<Entry>(login, "Password").Text) = ("manager@returnpoint.test", "Deposit-2024"));
        Click(login, "btnLogin");
        TestData.WaitFor(() => TestData.Page is not LoginUserPopupView);

        // A POSID other than the seeded one shows that the login popup registered a new device.
        Assert.NotEqual("POS-1001-01", Settings.POSID);
        Assert.Equal(Settings.Secret, TestData.Db.GetPOSSetting("Secret").SettingValue);
        Assert.True(Settings.RefundsEnabled);
        Assert.Equal("1", TestData.Db.GetPOSSetting("RefundsEnabled").SettingValue);
        Assert.True((await SyncTransactionService.PostRefundTransactionRequest("[]", "")).Result);
    }

    /// <summary>
    /// A new enrolment page as the app shows it: the licence accepted, then the e-mail and password entered.
    /// </summary>
    private static DeviceRegistration61 SignOn(string email, string password)
    {
        // The page is made the app's root inside a NavigationPage, and the licence grid must be
        // visible before the agree box is checked. The method returns after the second Continue
        // without waiting for its result, so each caller waits for its own outcome.
        var page = PlatformServices.Invoke(() =>
        {
            var p = new DeviceRegistration61();
            Application.Current!.MainPage = new NavigationPage(p);
            return p;
        });
        TestData.WaitFor(() => PlatformServices.Invoke(() => Field<Grid>(page, "gridChooseState").IsVisible));

        PlatformServices.Invoke(() => Field<CheckBox>(page, "agreeswitch").IsChecked = true);
        Click(page, "btnContinue");
        PlatformServices.Invoke(() =>
        {
            Field<Entry>(page, "UserName").Text = email;
            Field<Entry>(page, "Password").Text = password;
        });
        Click(page, "btnContinue");
        return page;
    }

    /// <summary>
    /// The lookup covers public and non-public instance fields. A missing name throws
    /// NullReferenceException, and a field of another type throws InvalidCastException.
    /// </summary>
    private static T Field<T>(object page, string name) =>
        (T)page.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)!.GetValue(page)!;

    /// <summary>
    /// SendClicked raises the button's click as a tap would, on the UI thread.
    /// </summary>
    private static void Click(object page, string name) =>
        PlatformServices.Invoke(() => ((IButtonController)Field<Button>(page, name)).SendClicked());
}
