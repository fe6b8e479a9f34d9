using MauiPopup;
using MauiPopup.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using Sentry.Maui;
using ZXing.Net.Maui;
using ZXing.Net.Maui.Controls;

namespace BELVADOR.Tests;

/// <summary>The stand-ins for packages and devices behave as the app's callers expect.</summary>
public class StubsTests
{
    [Fact]
    public void SimulatedScanRaisesBarcodesDetectedOnlyWhileDetecting()
    {
        var reader = new CameraBarcodeReaderView { Options = new BarcodeReaderOptions { Formats = BarcodeFormats.All } };
        var codes = new List<string>();
        reader.BarcodesDetected += (sender, e) => codes.Add(e.Results[0].Value);

        Assert.True(reader.SimulateScan("9300000000001"));
        reader.IsDetecting = false;
        Assert.False(reader.SimulateScan("9300000000002"));

        Assert.Equal(new[] { "9300000000001" }, codes);
    }

    [Fact]
    public void AnInvalidSentryDsnLeavesSentryOff()
    {
        MauiApp.CreateBuilder().UseSentry(options => options.Dsn = "<SENTRY_DSN>");

        Assert.False(Sentry.SentrySdk.IsEnabled);
    }

    [Fact]
    public async Task ClosePopupPopsTheModalPopupAndCompletesDisplayPopupWithTheResult()
    {
        var previous = Application.Current;
        var app = new OneWindowApp();
        Application.Current = app;
        try
        {
            var window = (Window)((IApplication)app).CreateWindow(null);
            var popup = new BasePopupPage();

            var shown = PopupAction.DisplayPopup(popup);
            Assert.Same(popup, window.Page.Navigation.ModalStack.Last());
            await PopupAction.ClosePopup("done");

            Assert.Equal("done", await shown);
            Assert.Empty(window.Page.Navigation.ModalStack);
        }
        finally
        {
            Application.Current = previous;
        }
    }

    class OneWindowApp : Application
    {
        protected override Window CreateWindow(IActivationState activationState) => new(new ContentPage());
    }
}
