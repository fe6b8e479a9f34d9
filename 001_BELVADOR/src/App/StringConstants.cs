namespace BELVADOR.App;

/// <summary>
/// Preference keys of the enrolment page.
/// </summary>
public static class StringConstants
{
    /// <summary>The access token the enrolment signed on with.</summary>
    public const string MicrosoftToken = "MicrosoftToken";

    /// <summary>The environment the device is being enrolled in.</summary>
    public const string TargetEnv = "TargetEnv";
}

/// <summary>
/// What the enrolment is configured for: the state, the return point (site) chosen, and the scheme settings file.
/// </summary>
public static class StringHelper
{
    public static string? stateId { get; set; }
    public static string? siteId { get; set; }
    public static string? appSettingFile { get; set; } = "SchemeSettings.json";
}
