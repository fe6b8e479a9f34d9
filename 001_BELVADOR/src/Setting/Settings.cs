/*
 * Static properties, read and written directly from anywhere in the process, hold the app's
 * configuration and runtime state. The reference download reads ServerIP, POSID, Secret and Token
 * for each request. Device registration and the agreement download write ContainerReturnPoint,
 * RefundContainerReturnPoint and LastAgreementUpdateValue. The POS config download sets any public
 * static writable property whose name matches a server entry, converting the text to the
 * property's type with the invariant culture, and then saves the settings. Every property here has
 * a public setter, so any of them can be set that way.
 */
using System;

namespace BELVADOR.Setting
{
    /// <summary>
    /// The app's settings, held in memory. SettingsService saves them to the POSSettings table
    /// (SaveSettings) and reads them back at start-up (RestoreSettings). Refunds and the cash and
    /// scheme payment methods are on, and a manifest prints once, until a setting says otherwise.
    /// </summary>
    public static class Settings
    {
        public static string AgreementNumberIdentifier { get; set; } = "";
        /// <summary>
        /// Config values for int properties go through Convert.ChangeType. Text that doesn't parse,
        /// such as "abc", throws FormatException. Download's catch logs it and the POSConfig run is
        /// recorded as Failed. Entries applied before it stay in memory, later entries are not
        /// applied, and SaveSettings is not reached.
        /// </summary>
        public static int AgreementNumberLength { get; set; }
        public static string AgreementStartingChar { get; set; } = "";
        /// <summary>
        /// With no initialiser, this holds DateTime.MinValue until something assigns it.
        /// </summary>
        public static DateTime AppStartTime { get; set; }
        public static string ApplicationErrorColor { get; set; } = "";
        public static string ApplicationMainColor { get; set; } = "";
        public static string ApplicationNetworkOnlineColor { get; set; } = "";
        public static string ApplicationTextColor { get; set; } = "";
        public static bool AutoSync { get; set; }
        public static bool BagdropTransactionType { get; set; }
        public static bool BinDragDropDisabled { get; set; }
        public static string BinNameText { get; set; } = "";
        public static string CRPFullLabel { get; set; } = "";
        public static string CRPLabel { get; set; } = "";
        public static string CRPOPortalURL { get; set; } = "";
        public static bool CSNetworkCheckOK { get; set; }
        public static bool CaptureSchemeIdForCash { get; set; }
        /// <summary>
        /// A config value reaches a bool through Convert.ChangeType, which accepts "True" or
        /// "False" in any letter case. So "false" from the server turns this default-on method off.
        /// </summary>
        public static bool CashPaymentMethod { get; set; } = true;
        public static bool CollectTransactionType { get; set; }
        public static string ContactUsText { get; set; } = "";
        /// <summary>
        /// Registration sends this as "crp", or as JSON null while it is empty. When the response
        /// names a return point, this property and RefundContainerReturnPoint both take it. An
        /// empty or missing value in the response leaves both unchanged.
        /// </summary>
        public static string ContainerReturnPoint { get; set; } = "";
        public static string ContainerReturnPointName { get; set; } = "";
        public static bool CoordinationServicesActive { get; set; }
        public static bool CoordinationServicesAvailable { get; set; }
        public static string CoordinationServicesCode { get; set; } = "";
        public static bool CoordinationServicesEnabled { get; set; }
        public static string CoordinationServicesIPAddress { get; set; } = "";
        public static bool CoordinationServicesOffline { get; set; }
        public static string CoordinationServicesPassword { get; set; } = "";
        public static int CoordinationServicesTimeInterval { get; set; }
        public static bool CoordinationServicesUpdateManifest { get; set; }
        public static string CoordinationServicesUserId { get; set; } = "";
        public static bool CounterTransactionType { get; set; }
        public static string CurrencySymbol { get; set; } = "";
        public static int CurrentAccessRequirement { get; set; }
        public static int CurrentBay { get; set; }
        public static string CurrentEmployeeAccess { get; set; } = "";
        public static string CurrentEmployeeId { get; set; } = "";
        public static string CurrentEmployeeName { get; set; } = "";
        public static int CurrentMainMenuPanel { get; set; }
        public static string CurrentPOSProductionVersion { get; set; } = "";
        public static string CurrentPOSUATVersion { get; set; } = "";
        public static int CurrentSettingsPanel { get; set; }
        public static string CurrentSyncTable { get; set; } = "";
        public static string CurrentTask { get; set; } = "";
        public static DateTime CurrentTaskStartTime { get; set; }
        public static string CurrentTransactionId { get; set; } = "";
        public static int CustomerDeclarationThreshold { get; set; }
        /// <summary>
        /// The config conversion uses the invariant culture, so "2.5" becomes 2.5 even on a device
        /// whose own culture writes decimals with a comma.
        /// </summary>
        public static double CustomerIdThreshold { get; set; }
        public static double CustomerNumberOfContainersThreshold { get; set; }
        public static string CustomerRegistrationURL { get; set; } = "";
        public static string CustomerSchemeId { get; set; } = "";
        public static string CustomerSyncDate { get; set; } = "";
        public static string CutterOption { get; set; } = "";
        public static string DailyMaterialTypePercentage { get; set; } = "";
        public static string DailyMaterialTypeQuantity { get; set; } = "";
        public static string DailyMaterialTypeReference { get; set; } = "";
        public static int DailyQuantity { get; set; }
        public static double DailyValue { get; set; }
        /// <summary>
        /// Config entries are matched to property names by reflection, and the match is
        /// case-sensitive. An entry must use this exact spelling, DataRententionDays, to set it.
        /// </summary>
        public static int DataRententionDays { get; set; }
        public static DateTime DatabaseOpenEndTime { get; set; }
        public static DateTime DatabaseOpenStartTime { get; set; }
        public static string DefaultPaymentMethod { get; set; } = "";
        public static string DefaultReceiptFormat { get; set; } = "";
        public static bool DeviceEnrolled { get; set; }
        public static int DeviceIdleTimeout { get; set; }
        public static string DevicePlatform { get; set; } = "";
        public static string DeviceRegistrationURL { get; set; } = "";
        public static string DeviceType { get; set; } = "";
        public static bool DonePressChecked { get; set; }
        public static bool DonePressRequired { get; set; }
        public static string FAQWebpage { get; set; } = "";
        public static bool FormatReceipts { get; set; }
        public static string GSTName { get; set; } = "";
        public static double GSTPercentage { get; set; }
        public static bool HaltSync { get; set; }
        public static int HeartbeatInterval { get; set; }
        public static string ImageSuffix { get; set; } = "";
        public static string ImportedMaterialTypes { get; set; } = "";
        public static bool InKioskMode { get; set; }
        public static bool InStartUp { get; set; }
        public static string IndexLink { get; set; } = "";
        public static bool InitalSyncAllActive { get; set; }
        public static int InstalledPOSEnvironment { get; set; }
        public static bool IsFiveToSixUpgradeCompleted { get; set; }
        public static bool IsFiveToSixUpgradeRequired { get; set; }
        public static bool IsHostPC { get; set; }
        public static bool IsMDMdevice { get; set; }
        public static bool IsNoUsers { get; set; }
        public static string KioskBackgroundImage { get; set; } = "";
        public static string KioskpaymentWarningMode { get; set; } = "";
        public static string LabelOrientation { get; set; } = "";
        public static bool LastActiveEnabled { get; set; }
        public static DateTime LastActiveTime { get; set; }
        public static DateTime LastActiveUserTime { get; set; }
        /// <summary>
        /// Set after each successful full or delta agreement download to DateTime.UtcNow in the
        /// sortable "s" pattern (yyyy-MM-ddTHH:mm:ss, no zone suffix). The delta's since value
        /// comes from the ReferenceDataSync rows, not from this string.
        /// </summary>
        public static string LastAgreementUpdateValue { get; set; } = "";
        public static long LastCustUpdateVal { get; set; }
        public static DateTime LastDeltaSyncTime { get; set; }
        public static string LastEmployeeName { get; set; } = "";
        public static string LastError { get; set; } = "";
        public static DateTime LastFullCustSync { get; set; }
        public static long LastLP { get; set; }
        public static string LastLoggedInPOSVersion { get; set; } = "";
        public static DateTime LastLoginTime { get; set; }
        public static long LastManifest { get; set; }
        public static DateTime LastReferenceDataSync { get; set; }
        public static long LastRelationshipsUpdateVal { get; set; }
        public static long LastSetting { get; set; }
        public static long LastShipperUnit { get; set; }
        public static string LastUploadedTransactionId { get; set; } = "";
        public static DateTime LastWakeUp { get; set; }
        public static double Latitude { get; set; }
        public static bool LocalCSEnabled { get; set; }
        public static string LocationText { get; set; } = "";
        public static DateTime LogFileDate { get; set; }
        public static bool LogFileUpload { get; set; }
        public static int LoginAttempts { get; set; }
        public static string LoginURL { get; set; } = "";
        public static double Longitude { get; set; }
        public static string MURL { get; set; } = "";
        public static int ManifestCopies { get; set; } = 1;
        public static string ManifestDeclaration { get; set; } = "";
        public static string ManifestStyle { get; set; } = "";
        public static bool MaterialTypesChanged { get; set; }
        public static int MaxBinsPerManifest { get; set; }
        public static int MaxLoginAttempts { get; set; }
        public static int MaximumNumberOfBays { get; set; }
        public static int MaximumValueTransaction { get; set; }
        public static string MemberIdLabel { get; set; } = "";
        public static string MemberIdText { get; set; } = "";
        public static int MemberNumberLength { get; set; }
        public static int MemberNumberSuffixLength { get; set; }
        public static string MemberStartingChar { get; set; } = "";
        public static string MinimumWindowsOSVersion { get; set; } = "";
        public static string MinimumiOSOSVersion { get; set; } = "";
        public static int MobileNumberLength { get; set; }
        public static string MobileStartingChar { get; set; } = "";
        public static string MultiSchemeId { get; set; } = "";
        public static string NetworkInfo { get; set; } = "";
        public static bool NewCoordinationServicesEnabled { get; set; }
        public static DateTime NextHeartbeatTime { get; set; }
        public static DateTime NextSyncTime { get; set; }
        public static string NoBagLabelSchemeId { get; set; } = "";
        public static bool NoPostcodeCheckIsVisible { get; set; }
        public static bool NonLabelPrinter { get; set; }
        public static bool NonReceiptPrinter { get; set; }
        public static int NumberOfBinChanges { get; set; }
        public static int NumberOfCustomers { get; set; }
        public static int NumberOfLoyaltyChanges { get; set; }
        public static int NumberOfManifestChanges { get; set; }
        public static int NumberOfReceipts { get; set; }
        public static int NumberOfSettingsChanges { get; set; }
        public static bool OnlineCSEnabled { get; set; }
        public static bool OtherPaymentMethod { get; set; }
        public static int PINReentryInterval { get; set; }
        public static DateTime PINReentryTime { get; set; }
        public static string POSEnvironment { get; set; } = "";
        public static string POSEnvironmentName { get; set; } = "";
        /// <summary>
        /// POSID and Secret are passed to the login that runs before every reference GET. Any login
        /// result other than "OK" makes that GET return null, and the table's download fails for
        /// that attempt.
        /// </summary>
        public static string POSID { get; set; } = "";
        public static string POSLocation { get; set; } = "";
        public static string POSName { get; set; } = "";
        public static string POSState { get; set; } = "";
        public static string POSStateAbbrev { get; set; } = "";
        public static string POSVersion { get; set; } = "";
        public static string PendingManifests { get; set; } = "";
        public static string PendingSettings { get; set; } = "";
        public static string PendingShipperUnits { get; set; } = "";
        public static bool PrintAssetIdQRCode { get; set; }
        public static bool PrintReceiptQRCode { get; set; }
        public static string QRCodeStyle { get; set; } = "";
        public static bool RMVBinsEnabled { get; set; }
        public static string ReceiptFooterText { get; set; } = "";
        public static string ReceiptHeadingText { get; set; } = "";
        public static string ReceiptMessage { get; set; } = "";
        public static string ReceiptOrientation { get; set; } = "";
        public static string ReceiptTextStyle { get; set; } = "";
        public static string RecreateBinsMode { get; set; } = "";
        public static int ReferenceDataSyncInterval { get; set; }
        public static DateTime ReferenceDataTime { get; set; }
        public static string ReferenceSyncStatus { get; set; } = "";
        public static string ReferencedDataStatus { get; set; } = "";
        /// <summary>
        /// Registration overwrites this together with ContainerReturnPoint, so after a registration
        /// that names a return point the two are equal.
        /// </summary>
        public static string RefundContainerReturnPoint { get; set; } = "";
        public static bool RefundsEnabled { get; set; } = true;
        public static int RejectQuantityTransaction { get; set; }
        public static string RememberedBays { get; set; } = "";
        public static string RenamedShipperUnits { get; set; } = "";
        public static bool ReportPSF { get; set; }
        public static bool ReturnToMain { get; set; }
        public static bool SchemePaymentMethod { get; set; } = true;
        public static string ScreenContext { get; set; } = "";
        /// <summary>
        /// Read at each login. A change takes effect on the next download without any restart.
        /// </summary>
        public static string Secret { get; set; } = "";
        public static string SelectedBluetoothDevice { get; set; } = "";
        public static string SelectedDocumentPrinter { get; set; } = "";
        public static string SelectedLabelPrinter { get; set; } = "";
        public static string SelectedReceiptPrinter { get; set; } = "";
        /// <summary>
        /// Used as the prefix of every request URL. Paths such as "reference/employees" and
        /// "devices/registration" are appended with no separator, so the value has to end where a
        /// path can begin, for example with a trailing slash.
        /// </summary>
        public static string ServerIP { get; set; } = "";
        public static bool ShowFullSyncWarning { get; set; }
        public static bool ShowPIN { get; set; }
        public static bool ShowSettings { get; set; }
        public static bool ShowTransactionTypes { get; set; }
        public static bool ShowingPopup { get; set; }
        public static bool SimulateOffline { get; set; }
        public static string SubscriptionKey { get; set; } = "";
        public static bool SyncAllActive { get; set; }
        public static bool SyncCancelRequested { get; set; }
        public static bool SyncCustAllActive { get; set; }
        public static int SyncStatus { get; set; }
        public static bool TControl { get; set; }
        public static string TermsConditionsURL { get; set; } = "";
        public static string TermsFile { get; set; } = "";
        public static DateTime TimeoutExpiryTime { get; set; }
        /// <summary>
        /// Sent as the Bearer credential on registration and on every reference GET. It is read
        /// when each request is built, which happens after the login call.
        /// </summary>
        public static string Token { get; set; } = "";
        public static int TotalNumberOfBays { get; set; }
        public static int TotalNumberOfMaterialTypes { get; set; }
        public static string TransactionSyncStatus { get; set; } = "";
        /// <summary>
        /// The config match is exact, so a server entry must use this spelling, TranscationDay.
        /// </summary>
        public static int TranscationDay { get; set; }
        public static int TransferManifestDerivationMethod { get; set; }
        public static double UnitRefundAmount { get; set; }
        public static DateTime VersionCheckTime { get; set; }
        public static string VersionUpdateStatus { get; set; } = "";
        /// <summary>
        /// Like every property here, a server config entry with this exact name replaces this text.
        /// Strings pass through Convert.ChangeType unchanged.
        /// </summary>
        public static string VoucherPaymentText { get; set; } = "";
    }
}
