using BELVADOR.Database;
using BELVADOR.Model.Models;
using BELVADOR.Models.Sqlite;
using BELVADOR.Setting;
using BELVADOR.Stubs;

namespace BELVADOR.Tests;

/// <summary>
/// Starts the app once for the test run, as the host does (platform services, MauiProgram, its
/// window), on a fresh temporary data folder, and waits until its start-up has opened the
/// database.
/// </summary>
public static class TestData
{
    public static readonly string Folder = Path.Combine(Path.GetTempPath(), "belvador-tests-" + Guid.NewGuid().ToString("N"));
    private static Window _window;

    public static Window Window
    {
        get
        {
            if (_window == null)
            {
                Directory.CreateDirectory(Folder);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Folder);
                PlatformServices.Install(Folder);
                _window = PlatformServices.StartApp(() => BELVADOR.App.MauiProgram.CreateMauiApp(_ => { }));
                WaitFor(() => BELVADOR.App.App.Database != null && PlatformServices.Invoke(() => Page) is not BELVADOR.App.LoadingPage);
                BELVADOR.Services.SyncReferenceDataService.CheckReferenceData();
            }
            // The app's PIN lock (idle timeout, re-entry interval) would cover the screens a test
            // drives; each test class starts with it an hour away (a PIN test sets its own times).
            BELVADOR.Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            BELVADOR.Setting.Settings.PINReentryTime = DateTime.Now.ToUniversalTime().AddHours(1);
            return _window;
        }
    }

    public static POSDatabase Db => Window != null ? BELVADOR.App.App.Database : null;

    /// <summary>
    /// The page a person sees: the popup on top, else the page in the window's navigation.
    /// </summary>
    public static Page Page => _window.Navigation.ModalStack.LastOrDefault()
                               ?? (_window.Page is NavigationPage n ? n.CurrentPage : _window.Page);

    /// <summary>
    /// What the counter and reports tests start from: the scheme settings, a manual cutter, an
    /// operator on this POS and the Eastvale return point.
    /// </summary>
    public static void SeedReturnPoint()
    {
        var json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "SchemeSettings.json"));
        StaticSettingsFactory.GetSettingsForEnvironmentAsync(json, "UAT", "Western Australia").GetAwaiter().GetResult();
        Settings.CutterOption = "Manual";
        Settings.CurrentEmployeeName = "Operator";
        Settings.POSName = "POS-1001-01";
        Db.SaveList(new List<ContainerReturnPoint62> { new() { id = "CRP-1001", name = "Eastvale Return Point", addressLine1 = "1 Main St", suburb = "Eastvale", stateName = "WA", postCode = "6000", phoneNumber = "0800 000", abn = "11 111 111 111", status = "Active" } });
        Settings.ContainerReturnPoint = "CRP-1001";
    }

    /// <summary>
    /// Lets the UI thread run until the condition holds (at most ten seconds).
    /// </summary>
    public static void WaitFor(Func<bool> condition)
    {
        var until = DateTime.Now.AddSeconds(10);
        while (!condition())
        {
            if (DateTime.Now > until) throw new TimeoutException("The app did not get there in time.");
            Thread.Sleep(50);
            PlatformServices.Settle();
        }
    }
}

[CollectionDefinition("app", DisableParallelization = true)]
public class AppCollection { }
