namespace BELVADOR.App;

/// <summary>
/// Whether the app's window is active: the PIN timer asks for a PIN only then.
/// </summary>
public class AppStatus
{
    public static AppStatus Instance { get; } = new AppStatus();

    public bool IsActivated { get; set; } = true;
}
