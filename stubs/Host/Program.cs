// Stands in for MAUI's Windows host: starts the app as the Windows platform would
// (MauiProgram.CreateMauiApp, then the app's window); Screen.cs is its screen and keyboard.
namespace BELVADOR.Host;

public static class Program
{
    public static int Main() => Screen.Run(() => BELVADOR.App.MauiProgram.CreateMauiApp(_ => { }));
}
