/*
 * Names seven contexts for requesting authentication, from Upgrade through Both.
 */
namespace BELVADOR.Enum;

public enum AuthenticationMode 
{
    Upgrade,

    Settings,

    MainPage,

    Kiosk,

    VersionCheck,

    Wizard,

    Both
}
