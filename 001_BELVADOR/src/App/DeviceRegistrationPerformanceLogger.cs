/*
 * Writes timed log lines for the enrolment page through the shared logger. Every line carries the
 * milliseconds read from the one stopwatch all calls share. The event, navigation and frame
 * helpers only prefix or fix the message and hand it to Log.
 */
using System.Diagnostics;
using BELVADOR.Services;

namespace BELVADOR.App;

/// <summary>
/// Timing log of the enrolment page: each entry carries the milliseconds since the first entry.
/// </summary>
public static class DeviceRegistrationPerformanceLogger
{
    private static readonly Stopwatch clock = Stopwatch.StartNew();

    public static void Log(string message)
    {
        ServiceLocator.Logger.Information("DeviceRegistration +{Elapsed} ms: {Message}", clock.ElapsedMilliseconds, message);
    }

    public static void LogEvent(string message) => Log("event: " + message);

    public static void LogNavigation(string message)
    {
        // A navigation goes to the navigation log untimed first, and then through Log as a timed
        // line.
        ServiceLocator.Logger.LogNavigation("DeviceRegistration: " + message);
        Log(message);
    }

    public static void LogFrame1Display() => Log("licence agreement shown");

    public static void LogFrame4Display() => Log("submitting (progress) shown");

    public static void LogNoCRPDisplay() => Log("no return points shown");
}
