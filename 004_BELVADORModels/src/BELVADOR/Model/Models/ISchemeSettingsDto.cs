/*
 * Declares a read-only contract for scheme-wide settings. Every member is a get-only property, so
 * consumers can read the values, but the interface gives them no way to change them. The values
 * are plain strings, ints, doubles and bools. URLs, colors, styles and version numbers are all
 * carried as strings, so their format is left to the implementer and the consumers.
 */
using BELVADOR.Model.Models;

namespace BELVADOR.Model.Models;

public interface ISchemeSettingsDto
{
    string POSState { get; }
    string POSStateAbbrev { get; }
    string ServerIP { get; }
    string OcsServerUrl { get; }
    string POSEnvironment { get; }
    string POSEnvironmentName { get; }
    string CustomerRegistrationURL { get; }
    string TermsConditionsURL { get; }
    string NoBagLabelSchemeId { get; }
    string SubscriptionKey { get; }
    bool NoPostcodeCheckIsVisible { get; }
    bool CaptureSchemeIdForCash { get; }
    string MemberIdText { get; }
    string ReceiptHeadingText { get; }
    string ReceiptMessage { get; }
    string ReceiptTextStyle { get; }
    string BinNameText { get; }
    /// <summary>
    /// Count limits such as this one are ints, so a fractional limit can't be expressed, and the
    /// interface puts no lower bound on them.
    /// </summary>
    int MaxBinsPerManifest { get; }
    bool PrintAssetIdQRCode { get; }
    string CRPLabel { get; }
    string CRPFullLabel { get; }
    string KioskBackgroundImage { get; }
    string ManifestStyle { get; }
    string QRCodeStyle { get; }
    string FAQWebpage { get; }
    string KioskpaymentWarningMode { get; }
    string ManifestDeclaration { get; }
    string ReceiptFooterText { get; }
    string TermsFile { get; }
    string ContactUsText { get; }
    int DataRententionDays { get; }
    /// <summary>
    /// The customer thresholds use mixed types: this one is a double, but the next two are ints, so
    /// only this one can hold fractional values.
    /// </summary>
    double CustomerIdThreshold { get; }
    int CustomerNumberOfContainersThreshold { get; }
    int CustomerDeclarationThreshold { get; }
    double GSTPercentage { get; }
    string GSTName { get; }
    string CurrencySymbol { get; }
    double UnitRefundAmount { get; }
    int MaximumValueTransaction { get; }
    string ApplicationMainColor { get; }
    string ApplicationTextColor { get; }
    string ApplicationErrorColor { get; }
    string MinimumWindowsOSVersion { get; }
    string MinimumiOSOSVersion { get; }
    int DeviceIdleTimeout { get; }
    int PINReentryInterval { get; }
    int MaxLoginAttempts { get; }
    string DeviceRegistrationURL { get; }
    string CRPOPortalURL { get; }
    string MemberStartingChar { get; }
    string AgreementStartingChar { get; }
    string MobileStartingChar { get; }
    int MemberNumberLength { get; }
    int MemberNumberSuffixLength { get; }
    int MobileNumberLength { get; }
    int MinEmailLength { get; }
}
