using System.Text.RegularExpressions;
using BELVADOR.Services;
using BELVADOR.Setting;

namespace BELVADOR.App.UI.Services;

/// <summary>
/// Small helpers shared by the screens: exiting the app and recognising member search text.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Logs the reason, closes the log and ends the process.
    /// </summary>
    public static void ExitApp(string reason)
    {
        ServiceLocator.Logger?.Information("Application exit: {Reason}", reason);
        ServiceLocator.LogManager?.CloseLogger();
        Environment.Exit(0);
    }

    public static bool IsEmailAddress(string text)
    {
        return !string.IsNullOrWhiteSpace(text) && Regex.IsMatch(text.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
    }

    /// <summary>
    /// A mobile number starts with the scheme's mobile prefix and holds ten digits, spaces aside.
    /// </summary>
    public static bool IsMobileNumber(string text)
    {
        var digits = (text ?? "").Replace(" ", "");
        return digits.Length == 10 && digits.All(char.IsDigit) && digits.StartsWith(Settings.MobileStartingChar ?? "");
    }

    public static string HashMobileNumber(string mobileNumber)
    {
        return HashingService.Sha256Hash((mobileNumber ?? "").Replace(" ", ""));
    }
}
