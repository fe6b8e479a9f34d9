using BELVADOR.Services;

namespace BELVADOR.App;

/// <summary>
/// The enrolment's reporting service: each step reports its start, success or failure (phase, aspect, category, a
/// value and a JSON context) to the log. It also holds the access token the sign-on gave and the audit line of a
/// manual (e-mail and password) sign-on.
/// </summary>
public class JsServices
{
    public string AccessToken { get; set; }

    public string SecurityAuditManual { get; set; } = "Enrolment sign-on: none yet";

    public Task ReportStartAsync(string phase, string aspect, string category, object? value, string jsonContext) =>
        Report("start", phase, aspect, category, value, jsonContext);

    public Task ReportSuccessAsync(string phase, string aspect, string category, object? value, string jsonContext) =>
        Report("success", phase, aspect, category, value, jsonContext);

    public Task ReportFailureAsync(string phase, string aspect, string category, object? value, string jsonContext)
    {
        ServiceLocator.Logger.Warning("Enrolment {Phase} failed ({Aspect}/{Category}) {Value}: {Context}", phase, aspect, category, value, jsonContext);
        return Task.CompletedTask;
    }

    private static Task Report(string outcome, string phase, string aspect, string category, object? value, string jsonContext)
    {
        ServiceLocator.Logger.Information("Enrolment {Phase} {Outcome} ({Aspect}/{Category}) {Value}: {Context}", phase, outcome, aspect, category, value, jsonContext);
        return Task.CompletedTask;
    }
}
