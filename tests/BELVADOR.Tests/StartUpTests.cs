/*
 * Checks start-up page choice, PIN sign-in and the settings round trip. The first test runs the
 * host as its own process on a fresh temporary data folder and edits that folder's SQLite file
 * between two runs. The other tests drive the single in-process app from TestData, creating and
 * touching its controls through PlatformServices.Invoke.
 */
using BELVADOR.App;
using BELVADOR.App.Controls;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Stubs;

namespace BELVADOR.Tests;

/// <summary>
/// The "app" collection disables parallel runs, because these tests share one app, its database and
/// the static Settings.
/// </summary>
[Collection("app")]
public class StartUpTests
{
    [Fact]
    public void StartUpChoosesThePageByTheDeviceEnrolledSetting()
    {
        var dataFolder = Directory.CreateTempSubdirectory("belvador-start-").FullName;
        // On an empty folder the device is not enrolled, so the first page is
        // DeviceRegistration61; this run also leaves the database file behind for the next step.
        Assert.Contains("== DeviceRegistration61", RunHost(dataFolder));

        // DeviceEnrolled is set to "1" straight in the table, so the second run starts on
        // DeviceLaunch.
        using (var db = new SQLite.SQLiteConnection(Path.Combine(dataFolder, "POS_V420_20200910.db3")))
            db.Execute("UPDATE POSSettings SET SettingValue = ? WHERE SettingName = ?", "1", "DeviceEnrolled");
        Assert.Contains("== DeviceLaunch", RunHost(dataFolder));
    }

    /// <summary>
    /// Starts the program as the README does (the host stand-in) on the data folder, shows its
    /// first page and quits.
    /// </summary>
    private static string RunHost(string dataFolder)
    {
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "BELVADOR.sln"))) root = Path.GetDirectoryName(root);
        var start = new System.Diagnostics.ProcessStartInfo("dotnet", Path.Combine(root, "stubs/Host/bin/Debug/net10.0/Host.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
        };
        // XDG_DATA_HOME makes the host keep its data in the test's own folder.
        start.Environment["XDG_DATA_HOME"] = dataFolder;
        using var host = System.Diagnostics.Process.Start(start);
        // The host reads commands from standard input; after quit it exits, which lets ReadToEnd
        // return.
        host.StandardInput.WriteLine("wait 3");
        host.StandardInput.WriteLine("show");
        host.StandardInput.WriteLine("quit");
        var output = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        return output;
    }

    [Fact]
    public void LaunchSignInAcceptsAKnownPinAndRefusesAnUnknownOne()
    {
        // The employee goes into the shared database, so its PIN 7788 is known to Auth.
        TestData.Db.AddEmployee(new Employee { id = "E-77", userName = "Pat Counter", posPin = "7788", access = "Transaction", active = true });
        var auth = PlatformServices.Invoke(() => new Auth());
        var entry = PlatformServices.Invoke(() => ((Layout)auth.Content).Children.OfType<Entry>().Single());
        var signIn = PlatformServices.Invoke(() => ((Layout)auth.Content).Children.OfType<Button>().First(b => b.Text == "Sign in"));

        // 9999 matches no employee, so Autheticated stays false; 7788 then signs in and sets the
        // name from the record.
        PlatformServices.Invoke(() => { entry.Text = "9999"; ((IButtonController)signIn).SendClicked(); });
        Assert.False(auth.Autheticated);

        PlatformServices.Invoke(() => { entry.Text = "7788"; ((IButtonController)signIn).SendClicked(); });
        Assert.True(auth.Autheticated);
        Assert.Equal("Pat Counter", Settings.CurrentEmployeeName);
    }

    [Fact]
    public void SettingsRoundTripThroughTheSettingsTable()
    {
        // Reading Window starts the app once, which the settings service needs for its database.
        _ = TestData.Window;
        var (printer, copies) = (Settings.SelectedReceiptPrinter, Settings.ManifestCopies);
        Settings.SelectedReceiptPrinter = "Counter receipts";
        Settings.ManifestCopies = 3;
        SettingsService.SaveSettings();
        // The values are cleared in memory so that only RestoreSettings, reading the table, can
        // bring them back.
        Settings.SelectedReceiptPrinter = "";
        Settings.ManifestCopies = 0;

        SettingsService.RestoreSettings();

        Assert.Equal("Counter receipts", Settings.SelectedReceiptPrinter);
        Assert.Equal(3, Settings.ManifestCopies);
        (Settings.SelectedReceiptPrinter, Settings.ManifestCopies) = (printer, copies);
        SettingsService.SaveSettings();
    }
}
