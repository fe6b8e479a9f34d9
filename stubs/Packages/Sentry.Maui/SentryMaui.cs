// Stands in for Sentry.Maui (UseSentry, SentryMauiOptions). It hands on to the Sentry SDK package
// (SentrySdk.Init); a DSN that is not a valid one leaves Sentry off.
using Microsoft.Maui.Hosting;

namespace Sentry.Maui;

/// <summary>Sentry's options plus the MAUI ones the app sets (DisableWinUiUnhandledExceptionIntegration is Sentry's own).</summary>
public class SentryMauiOptions : SentryOptions
{
    /// <summary>Whether breadcrumbs of UI elements carry their text.</summary>
    public bool IncludeTextInBreadcrumbs { get; set; }

    /// <summary>Whether breadcrumbs of pages carry their title.</summary>
    public bool IncludeTitleInBreadcrumbs { get; set; }
}

/// <summary>Turns Sentry on for the app.</summary>
public static class SentryMauiAppBuilderExtensions
{
    /// <summary>Configures the options and starts the Sentry SDK with them, unless the DSN is not a valid one.</summary>
    public static MauiAppBuilder UseSentry(this MauiAppBuilder builder, Action<SentryMauiOptions> configure)
    {
        var options = new SentryMauiOptions();
        configure?.Invoke(options);
        if (!IsValidDsn(options.Dsn))
            return builder;
        try
        {
            SentrySdk.Init(options);
        }
        catch (Exception exception) when (exception is ArgumentException or FormatException)
        {
            // The SDK refused the DSN or the options: Sentry stays off.
        }
        return builder;
    }

    // A DSN reads scheme://public-key@host/project-id.
    static bool IsValidDsn(string dsn) =>
        Uri.TryCreate(dsn, UriKind.Absolute, out var uri)
        && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
        && uri.UserInfo.Length > 0
        && uri.AbsolutePath.Trim('/').Length > 0;
}
