using BELVADOR.Stubs;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace BELVADOR.Tests;

[Collection("app")]
public class PlatformServicesTests
{
    public PlatformServicesTests() => PlatformServices.Install(TestData.Folder, AppContext.BaseDirectory);

    [Fact]
    public void PreferencesSurviveARestart()
    {
        Preferences.Set("PlatformTest", 42);
        Preferences.Set("PlatformTestWhen", new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc));
        PlatformServices.Install(TestData.Folder, AppContext.BaseDirectory);
        Assert.Equal(42, Preferences.Get("PlatformTest", 0));
        Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc), Preferences.Get("PlatformTestWhen", DateTime.MinValue));
        Assert.Equal("x", Preferences.Get("PlatformTestMissing", "x"));
    }

    [Fact]
    public void ConnectivityCanBeSwitched()
    {
        Assert.Equal(NetworkAccess.Internet, Connectivity.NetworkAccess);
        NetworkAccess seen = NetworkAccess.Unknown;
        EventHandler<ConnectivityChangedEventArgs> changed = (_, e) => seen = e.NetworkAccess;
        Connectivity.ConnectivityChanged += changed;
        PlatformServices.NetworkAccess = NetworkAccess.None;
        Connectivity.ConnectivityChanged -= changed;
        PlatformServices.NetworkAccess = NetworkAccess.Internet;
        Assert.Equal(NetworkAccess.None, seen);
    }

    [Fact]
    public async Task WorkFromABackgroundThreadRunsOnTheUiThread()
    {
        var ran = new TaskCompletionSource<bool>();
        await Task.Run(() => MainThread.BeginInvokeOnMainThread(() => ran.SetResult(MainThread.IsMainThread)));
        Assert.True(await ran.Task.WaitAsync(TimeSpan.FromSeconds(5)));

        var ticks = new TaskCompletionSource<bool>();
        PlatformServices.Invoke(() =>
        {
            var timer = PlatformServices.Dispatcher.CreateTimer();
            timer.Interval = TimeSpan.FromMilliseconds(10);
            timer.Tick += (_, _) => { timer.Stop(); ticks.SetResult(PlatformServices.IsUiThread); };
            timer.Start();
        });
        Assert.True(await ticks.Task.WaitAsync(TimeSpan.FromSeconds(5)));
        Assert.False(string.IsNullOrEmpty(AppInfo.VersionString));
        Assert.StartsWith(TestData.Folder, FileSystem.AppDataDirectory);
    }
}
