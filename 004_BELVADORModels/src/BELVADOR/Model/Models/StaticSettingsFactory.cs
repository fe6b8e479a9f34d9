/*
 * Deserializes the scheme settings JSON into SchemeSettingsDto entries and picks one. It keeps the
 * chosen entry in a static StaticSettingsService and copies its values onto the app's static
 * Settings by reflection. GetInstance returns null until GetSettingsForEnvironmentAsync has run,
 * so that call must come first. The copy walks the properties of ISchemeSettingsDto, so a DTO
 * property missing from that interface is never pushed into Settings.
 */
using System.Reflection;
using Newtonsoft.Json;
using Settings = BELVADOR.Setting.Settings;

namespace BELVADOR.Model.Models;

/// <summary>
/// One scheme's settings for one environment and state, as the SchemeSettings.json asset holds them.
/// </summary>
public class SchemeSettingsDto : ISchemeSettingsDto
{
    public string POSState { get; set; }
    public string POSStateAbbrev { get; set; }
    public string ServerIP { get; set; }
    public string OcsServerUrl { get; set; }
    /// <summary>
    /// Compared with posEnvironment by exact, case-sensitive string equality; together with
    /// POSState it selects the entry.
    /// </summary>
    public string POSEnvironment { get; set; }
    public string POSEnvironmentName { get; set; }
    public string CustomerRegistrationURL { get; set; }
    public string TermsConditionsURL { get; set; }
    public string NoBagLabelSchemeId { get; set; }
    public string SubscriptionKey { get; set; }
    public bool NoPostcodeCheckIsVisible { get; set; }
    public bool CaptureSchemeIdForCash { get; set; }
    public string MemberIdText { get; set; }
    public string ReceiptHeadingText { get; set; }
    public string ReceiptMessage { get; set; }
    public string ReceiptTextStyle { get; set; }
    public string BinNameText { get; set; }
    public int MaxBinsPerManifest { get; set; }
    public bool PrintAssetIdQRCode { get; set; }
    public string CRPLabel { get; set; }
    public string CRPFullLabel { get; set; }
    public string KioskBackgroundImage { get; set; }
    public string ManifestStyle { get; set; }
    public string QRCodeStyle { get; set; }
    public string FAQWebpage { get; set; }
    public string KioskpaymentWarningMode { get; set; }
    public string ManifestDeclaration { get; set; }
    public string ReceiptFooterText { get; set; }
    public string TermsFile { get; set; }
    public string ContactUsText { get; set; }
    public int DataRententionDays { get; set; }
    public double CustomerIdThreshold { get; set; }
    public int CustomerNumberOfContainersThreshold { get; set; }
    public int CustomerDeclarationThreshold { get; set; }
    public double GSTPercentage { get; set; }
    public string GSTName { get; set; }
    public string CurrencySymbol { get; set; }
    public double UnitRefundAmount { get; set; }
    public int MaximumValueTransaction { get; set; }
    public string ApplicationMainColor { get; set; }
    public string ApplicationTextColor { get; set; }
    public string ApplicationErrorColor { get; set; }
    public string MinimumWindowsOSVersion { get; set; }
    public string MinimumiOSOSVersion { get; set; }
    public int DeviceIdleTimeout { get; set; }
    public int PINReentryInterval { get; set; }
    public int MaxLoginAttempts { get; set; }
    public string DeviceRegistrationURL { get; set; }
    public string CRPOPortalURL { get; set; }
    public string MemberStartingChar { get; set; }
    public string AgreementStartingChar { get; set; }
    public string MobileStartingChar { get; set; }
    public int MemberNumberLength { get; set; }
    public int MemberNumberSuffixLength { get; set; }
    public int MobileNumberLength { get; set; }
    public int MinEmailLength { get; set; }
}

/// <summary>
/// Holds the scheme settings chosen for the device's environment and state.
/// </summary>
public class StaticSettingsService : IStaticSettingsService
{
    public StaticSettingsService(ISchemeSettingsDto settings)
    {
        Settings = settings;
    }

    public ISchemeSettingsDto Settings { get; }
}

public static class StaticSettingsFactory
{
    /// <summary>
    /// Null until GetSettingsForEnvironmentAsync runs; each later call replaces it.
    /// </summary>
    private static IStaticSettingsService _instance;

    public static IStaticSettingsService GetInstance()
    {
        return _instance;
    }

    /// <summary>
    /// Chooses the entry of the settings JSON for the environment and state (the environment's
    /// first entry when the state has none) and copies its values into the app's Settings of the
    /// same name.
    /// </summary>
    public static Task GetSettingsForEnvironmentAsync(string schemeSettingsJson, string posEnvironment, string posState)
    {
        var all = JsonConvert.DeserializeObject<List<SchemeSettingsDto>>(schemeSettingsJson);
        // Fallback order, for environment "E" and state "S": an entry matching both wins, then the
        // first entry for "E", then the list's first entry. An empty array throws at all[0].
        var chosen = all.FirstOrDefault(s => s.POSEnvironment == posEnvironment && s.POSState == posState)
                     ?? all.FirstOrDefault(s => s.POSEnvironment == posEnvironment)
                     ?? all[0];
        _instance = new StaticSettingsService(chosen);
        foreach (var property in typeof(ISchemeSettingsDto).GetProperties())
        {
            // Targets are public static Settings properties with the same name only; a name with
            // no writable match is skipped without notice.
            var target = typeof(Settings).GetProperty(property.Name, BindingFlags.Public | BindingFlags.Static);
            // Convert.ChangeType brings the value to the target's type, so an int 30 going into a
            // double property becomes 30.0. A value that can't be converted, or a null meant for a
            // value-type property, throws and stops the copies that remain.
            if (target != null && target.CanWrite)
                target.SetValue(null, Convert.ChangeType(property.GetValue(chosen), target.PropertyType));
        }
        // All the work above runs synchronously, and the method then returns a task that is
        // already complete.
        return Task.CompletedTask;
    }
}
