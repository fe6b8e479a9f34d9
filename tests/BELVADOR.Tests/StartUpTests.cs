using BELVADOR.App;
using BELVADOR.App.Controls;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Stubs;

namespace BELVADOR.Tests;

[Collection("app")]
public class StartUpTests
{
    [Fact]
    public void StartUpChoosesThePageByTheDeviceEnrolledSetting()
    {
        _ = TestData.Window;
        Assert.Equal(typeof(DeviceRegistration61), TestData.FirstPage);

        SettingsService.UpdateSetting("bool", "DeviceEnrolled", true);
        var window = PlatformServices.StartApp(() => MauiProgram.CreateMauiApp(_ => { }));
        TestData.WaitFor(() => PlatformServices.Invoke(() => window.Page) is NavigationPage { CurrentPage: DeviceLaunch });
        SettingsService.UpdateSetting("bool", "DeviceEnrolled", false);
    }

    [Fact]
    public void LaunchSignInAcceptsAKnownPinAndRefusesAnUnknownOne()
    {
        TestData.Db.AddEmployee(new Employee { id = "E-77", userName = "Pat Counter", posPin = "7788", access = "Transaction", active = true });
        var auth = PlatformServices.Invoke(() => new Auth());
        var entry = PlatformServices.Invoke(() => ((Layout)auth.Content).Children.OfType<Entry>().Single());
        var signIn = PlatformServices.Invoke(() => ((Layout)auth.Content).Children.OfType<Button>().First(b => b.Text == "Sign in"));

        PlatformServices.Invoke(() => { entry.Text = "9999"; ((IButtonController)signIn).SendClicked(); });
        Assert.False(auth.Autheticated);

        PlatformServices.Invoke(() => { entry.Text = "7788"; ((IButtonController)signIn).SendClicked(); });
        Assert.True(auth.Autheticated);
        Assert.Equal("Pat Counter", Settings.CurrentEmployeeName);
    }

    [Fact]
    public void SettingsRoundTripThroughTheSettingsTable()
    {
        _ = TestData.Window;
        Settings.SelectedReceiptPrinter = "Counter receipts";
        Settings.ManifestCopies = 3;
        SettingsService.SaveSettings();
        Settings.SelectedReceiptPrinter = "";
        Settings.ManifestCopies = 0;

        SettingsService.RestoreSettings();

        Assert.Equal("Counter receipts", Settings.SelectedReceiptPrinter);
        Assert.Equal(3, Settings.ManifestCopies);
    }
}
