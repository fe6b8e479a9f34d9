/*
 * Keeps the shared Setting.Settings object in step with a settings table reached through
 * App.App.Database, where each value is one row of text keyed by name. The typed UpdateSetting
 * overloads turn bools into "1" or "0", doubles into two-decimal text and other values into their
 * ToString text, then pass it to the string overload, which inserts or updates by name.
 * SaveSettings and SaveCSSettings write many fields this way, and RestoreSettings parses each
 * known row back into its field. ResetSettingsOnStartUp rewrites session and state-specific fields
 * in memory, then ends with SaveSettings so those values are stored.
 */
using BELVADOR.App;
using BELVADOR.Enum;
using BELVADOR.Models;
using System;
using System.Text.Json;

namespace BELVADOR.Services;

/// <summary>
/// Every member is static. The only state is the shared Setting.Settings object and the settings
/// table, and no member keeps a copy of either between calls.
/// </summary>
public static class SettingsService
{
    /// <summary>
    /// Reads the stored row rather than the in-memory DeviceEnrolled flag, so a change made in
    /// memory counts here only after SaveSettings has written it. A missing row makes setting null,
    /// the null-conditional yields null, and null == "1" is false, so an unknown device reads as
    /// not enrolled. Any stored text other than exactly "1" also reads as not enrolled.
    /// </summary>
    public static bool IsDeviceEnrolled()
    {
        var setting = App.App.Database.GetPOSSetting("DeviceEnrolled");
        return setting?.SettingValue == "1";
    }

    /// <summary>
    /// Treats the existence of a "POSVersion" row as proof that a full save has happened before,
    /// since SaveSettings writes that key. On a first run with an empty table nothing is restored,
    /// and Setting.Settings keeps the defaults it was built with. Once the row exists,
    /// RestoreSettings loads every stored value over those defaults.
    /// </summary>
    public static void RestoreSettingsIfPosVersionExists()
    {
        var record = App.App.Database.GetPOSSetting("POSVersion");
        if (record != null)
        {
            RestoreSettings();
        }
    }

    /// <summary>
    /// Stores a long as its ToString text; for example 123456789 becomes "123456789", which
    /// RestoreSettings reads back with Int64.Parse. Any exception from the string overload reaches
    /// the caller unchanged.
    /// </summary>
    public static void UpdateSetting(string settingType, string settingName, long settingValue)
    {
        try
        {
            UpdateSetting(settingType, settingName, settingValue.ToString());
        }
        catch (Exception)
        {
            throw;
        }
    }
    /// <summary>
    /// Formats with the custom pattern "0.00", so the stored text always has two decimals and is
    /// rounded: 7.456 becomes "7.46" and 3 becomes "3.00". Precision beyond two places is lost on
    /// the round trip through RestoreSettings. The decimal separator comes from the current
    /// culture, the same culture double.Parse uses when reading back, so values written and read
    /// under one culture match.
    /// </summary>
    public static void UpdateSetting(string settingType, string settingName, double settingValue)
    {
        try
        {
            UpdateSetting(settingType, settingName, $"{settingValue:0.00}");
        }
        catch (Exception)
        {
            throw;
        }
    }
    /// <summary>
    /// Uses the same conversion as the long overload, for the int fields that RestoreSettings
    /// parses back with int.Parse; for example -1 is stored as "-1".
    /// </summary>
    public static void UpdateSetting(string settingType, string settingName, int settingValue)
    {
        try
        {
            UpdateSetting(settingType, settingName, settingValue.ToString());
        }
        catch (Exception)
        {
            throw;
        }
    }
    /// <summary>
    /// Booleans are stored as "1" or "0" rather than "True" or "False". RestoreSettings and
    /// IsDeviceEnrolled both test for exactly "1", so anything else stored under a bool key reads
    /// back as false.
    /// </summary>
    public static void UpdateSetting(string settingType, string settingName, bool settingValue)
    {
        try
        {
            UpdateSetting(settingType, settingName, settingValue ? "1" : "0");
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Uses DateTime.ToString() with no format, which gives the current culture's short date and
    /// long time. Fractional seconds are dropped and the DateTimeKind is not kept, so when
    /// DateTimeParse reads it back, 10:15:30.750 UTC becomes 10:15:30 with Unspecified kind.
    /// Writing and reading must happen under the same culture for the text to parse.
    /// </summary>
    public static void UpdateSetting(string settingType, string settingName, DateTime settingValue)
    {
        try
        {
            UpdateSetting(settingType, settingName, settingValue.ToString());
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Upserts by name alone: the single lookup by settingName decides between insert and update,
    /// so two calls with the same name and different types still touch one row. Every typed
    /// overload ends here. SaveSettings calls it once per key, and each call does one read and one
    /// write.
    /// </summary>
    public static void UpdateSetting(string settingType, string settingName, string settingValue)
    {
        try
        {
            // create a default setting object, at the very least we need the setting type & default value
            Models.Sqlite.POSSettings newSetting = new Models.Sqlite.POSSettings
            {
                SettingName = settingName,
                SettingType = settingType,
                SettingValue = settingValue
            };
            // see if one already exists in the database
            Models.Sqlite.POSSettings foundSetting = App.App.Database.GetPOSSetting(settingName);
            // settingType is only recorded when the row is first inserted. On later updates only
            // SettingValue changes, so the stored type stays whatever the first writer passed.
            // RestoreSettings never reads SettingType; it picks the parser from the name.
            if (foundSetting == null)
            {
                // add it
                App.App.Database.AddPOSSetting(newSetting);
            }
            else
            {
                // update it
                foundSetting.SettingValue = settingValue;
                // The object read from the database is changed and written back, which keeps the
                // row's other properties as they were read; newSetting is used only on the insert
                // path.
                App.App.Database.UpdatePOSSetting(foundSetting);
            }
        }
        catch (Exception) 
        {
            throw;
        }
    }

    /// <summary>
    /// Reads a setting and creates it with defaultValue when the name is missing, so later reads
    /// and UpdateSetting calls find a row. For example, GetSetting("Foo", "string", "x") on an
    /// empty table inserts Foo="x" and returns that same object. A second call finds the row and
    /// returns it, ignoring the new default and type. Unlike RestoreSettings, it does not touch
    /// Setting.Settings.
    /// </summary>
    public static Models.Sqlite.POSSettings GetSetting(string settingName, string settingType, string defaultValue = "")
    {
        try
        {
            Models.Sqlite.POSSettings newSetting = new Models.Sqlite.POSSettings()
            {
                SettingName = settingName,
                SettingType = settingType,
                SettingValue = defaultValue

            };
            // see if one already exists in the database
            Models.Sqlite.POSSettings foundSetting = App.App.Database.GetPOSSetting(settingName);
            if (foundSetting == null)
            {
                // add it
                App.App.Database.AddPOSSetting(newSetting);
            }
            // Returns the stored row when one exists, otherwise the object just inserted. With the
            // default defaultValue, the new row holds an empty string.
            return foundSetting ?? newSetting;
        }
        catch (Exception)
        {
            throw;
        }
        
    }

    /// <summary>
    /// Runs the startup reset in this order: it clears session and login state, moves timers
    /// forward, normalises POSEnvironment and POSState, applies the fixed values for the resolved
    /// state, and persists everything through SaveSettings. The environment checks read whatever
    /// POSEnvironment holds at call time, so the outcome depends on whether RestoreSettings ran
    /// first. resetTransactionType only controls whether the three transaction-type flags are
    /// forced for the state.
    /// </summary>
    public static void ResetSettingsOnStartUp(bool resetTransactionType = true)
    {
        try
        {
            // Reset values should do a proper upsert to the database 
            Setting.Settings.POSVersion = SettingsService.GetFullVersionName();
            // All three version fields get the running app's major.minor.build. The VersionValue
            // checks further down therefore compare the installed build, not a version restored
            // from the table.
            Setting.Settings.CurrentPOSUATVersion = SettingsService.GetFullVersionName();
            Setting.Settings.CurrentPOSProductionVersion = SettingsService.GetFullVersionName();
            Setting.Settings.ShowingPopup = false;
            // Timestamps use mixed clocks: CurrentTaskStartTime, LastActiveTime and PINReentryTime
            // are set in UTC, while LastLoginTime and NextSyncTime use local time. The DateTime
            // overload of UpdateSetting stores no kind, so after SaveSettings and RestoreSettings
            // both groups come back as Unspecified, and readers must already know which clock each
            // field uses.
            Setting.Settings.CurrentTaskStartTime = DateTime.UtcNow;
            Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            Setting.Settings.PINReentryTime = DateTime.Now.ToUniversalTime();
            // Empties the current employee id and name and sets access to "None". SaveSettings at
            // the end stores these, so the employee values kept from the previous run are
            // replaced.
            Setting.Settings.CurrentEmployeeId = "";
            Setting.Settings.CurrentEmployeeName = "";
            Setting.Settings.CurrentEmployeeAccess = "None";
            Setting.Settings.DonePressRequired = false;
            Setting.Settings.DonePressChecked = false;
            Setting.Settings.CurrentSettingsPanel = 0;
            Setting.Settings.CurrentMainMenuPanel = 0; // Main panel
            Setting.Settings.CSNetworkCheckOK = false;
            Setting.Settings.SyncCustAllActive = false;
            Setting.Settings.CoordinationServicesActive = false;
            // Puts LastLoginTime exactly one day behind the local start time; a start at 09:00
            // stores 09:00 of the previous day.
            Setting.Settings.LastLoginTime = DateTime.Now.AddDays(-1);
            Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            Setting.Settings.CoordinationServicesTimeInterval = 300; // keep this time to look more dynamic from screen as default values cleans during startup process
            // Must come after the interval assignment above, since it reads
            // CoordinationServicesTimeInterval. A start at 10:00:00 local gives a NextSyncTime of
            // 10:05:00, which is 300 seconds later.
            Setting.Settings.NextSyncTime = DateTime.Now.AddSeconds(Setting.Settings.CoordinationServicesTimeInterval);
            // Keeps any restored interval of 60 seconds or more and replaces smaller ones. A
            // restored 0 or 45 becomes 600, while 60 or 900 stay as they are.
            if (Setting.Settings.PINReentryInterval < 60)
            {
                Setting.Settings.PINReentryInterval = 600; // keep this setting
            }
            // InStartUp is set true here and stored by SaveSettings below; nothing in this method
            // sets it back to false.
            Setting.Settings.InStartUp = true;

            // resets based on environment !! Important !!
            Setting.Settings.ApplicationMainColor = "#2ab67c";
            // The main colour above and this suffix are written before the environment checks, so
            // a state the switch does not handle still gets both. The Victoria case overwrites
            // them.
            Setting.Settings.ImageSuffix = "_cfc";

            //Base on Instance type
            Setting.Settings.AutoSync = true;

            // Check & fix in case this has been overwritten in the database
            if (Setting.Settings.POSEnvironment.Contains("WA"))
            {
                Setting.Settings.POSState = "Western Australia";
            }
            // The three state checks run against the raw POSEnvironment text before the UAT and
            // PROD checks below replace it, because after that replacement the text no longer
            // holds the state part. Later matches win, so "WA-QLD-UAT" ends up as Queensland.
            // Contains is ordinal and case-sensitive, so "wa" or "qld" match nothing, and POSState
            // keeps its restored value.
            if (Setting.Settings.POSEnvironment.Contains("QLD"))
            {
                Setting.Settings.POSState = "Queensland";
            }
            if (Setting.Settings.POSEnvironment.Contains("Queensland"))
            {
                Setting.Settings.POSState = "Queensland";
            }
            // Collapses the environment text to exactly "UAT" or "PROD" when it contains those
            // markers; text with neither, such as "DEV", is left as it is. For example, "QLD UAT"
            // first sets POSState to Queensland above and then becomes "UAT". Because this
            // replacement runs first, text containing both UAT and PROD ends as "UAT", since
            // "UAT".Contains("PROD") is false.
            if (Setting.Settings.POSEnvironment.Contains("UAT"))
            {
                Setting.Settings.POSEnvironment = "UAT";
            }
            if (Setting.Settings.POSEnvironment.Contains("PROD"))
            {
                Setting.Settings.POSEnvironment = "PROD";
            }
            // A separate test is needed because the check above is case-sensitive. "Production"
            // contains "Prod", not "PROD", so only this test maps it to "PROD".
            if (Setting.Settings.POSEnvironment.Contains("Production"))
            {
                Setting.Settings.POSEnvironment = "PROD";
            }
            // Only an environment equal to "UAT" selects the first key; "PROD" and any text left
            // unnormalised select the second. SaveSettings then writes this value to the table,
            // replacing any restored key.
            Setting.Settings.SubscriptionKey = Setting.Settings.POSEnvironment == "UAT" ? "<UAT_SUBSCRIPTION_KEY>" : "<PROD_SUBSCRIPTION_KEY>";

            // Only the three exact names below are handled. Any other POSState, including null or
            // one never set, falls to default and keeps every state-specific field at its restored
            // or built-in value. The common resets above still apply and are saved.
            switch (Setting.Settings.POSState)
            {
                // Each case assigns most of its fields unconditionally, so restored values for
                // these keys are replaced on every startup. Only the version-gated lines and the
                // resetTransactionType block can leave a restored value in place.
                case "Western Australia":
                    Setting.Settings.TransferManifestDerivationMethod = 0;
                    Setting.Settings.IndexLink = "Index.html";
                    Setting.Settings.KioskBackgroundImage = "kioskbackground.png";
                    // Like the subscription key, the portal address depends only on whether
                    // POSEnvironment equals "UAT"; every other value gets the second address. The
                    // same choice is repeated in each state.
                    Setting.Settings.CRPOPortalURL = Setting.Settings.POSEnvironment == "UAT" ? "https://uat-business.refundportal.example/" : "https://business.refundportal.example/";
                    Setting.Settings.KioskpaymentWarningMode = "2";
                    Setting.Settings.ManifestStyle = "2";
                    Setting.Settings.QRCodeStyle = "2";
                    Setting.Settings.ReportPSF = false;
                    // New RID system
                    Setting.Settings.AgreementStartingChar = "A";
                    // Each state sets the same group of agreement and mobile prefix fields with
                    // its own values: here "A6" with length 7, Queensland "A4" with length 9, and
                    // Victoria "x" with length 0. All three use "04" as the mobile prefix.
                    Setting.Settings.AgreementNumberIdentifier = "A6";
                    Setting.Settings.AgreementNumberLength = 7;
                    Setting.Settings.MobileStartingChar = "04";
                    // Collect Trans Type
                    if (VersionValue(Setting.Settings.POSVersion) < VersionValue("6.1.0"))
                    {
                        // VersionValue turns both sides into numbers: "6.1.0" gives 6*1000 + 1*100
                        // + 0 = 6100, and a running version of "6.0.9" gives 6009, which takes
                        // this branch. POSVersion was set to the running version at the top of the
                        // method, so this compares the installed build.
                        Setting.Settings.CollectTransactionType = false;
                    }

                    // Coordination services default settings
                    Setting.Settings.OnlineCSEnabled = true;
                    // All three states turn online coordination on and turn local coordination and
                    // CoordinationServicesEnabled off, overriding any restored values for these
                    // keys.
                    Setting.Settings.LocalCSEnabled = false;
                    Setting.Settings.CoordinationServicesEnabled = false;

                    // settings that might need to be teset permanently when an environment is reinstalled (likely request by the customer)
                    if (resetTransactionType)
                    {
                        // These run after the version check, so with resetTransactionType true,
                        // CollectTransactionType ends true in this state whatever the version. The
                        // version check only decides the value when the caller passes false.
                        Setting.Settings.CounterTransactionType = true;
                        Setting.Settings.BagdropTransactionType = true;
                        Setting.Settings.CollectTransactionType = true;
                    }

                    Setting.Settings.ApplicationMainColor = "#2ab67c";
                    Setting.Settings.ImageSuffix = "_cfc";
                    Setting.Settings.MultiSchemeId = "10001";
                    Setting.Settings.VoucherPaymentText = "Other";
                    Setting.Settings.ShowTransactionTypes = true;
                        // Western Australia and Queensland clear IsMDMdevice and Victoria sets it,
                        // so the flag follows the state on every startup.
                        Setting.Settings.IsMDMdevice = false;
                    break;
                // Has the same shape as the Western Australia case with its own values. It differs
                // in the background image, the "1" styles, the agreement identifier and length,
                // MultiSchemeId and the forced transaction types.
                case "Queensland":
                    Setting.Settings.TransferManifestDerivationMethod = 0;
                    Setting.Settings.IndexLink = "Index.html";
                    Setting.Settings.KioskBackgroundImage = "kioskbackground_qld.jpg";
                    Setting.Settings.CRPOPortalURL = Setting.Settings.POSEnvironment == "UAT" ? "https://uat-business.refundportal.example/" : "https://business.refundportal.example/";
                    Setting.Settings.KioskpaymentWarningMode = "1";
                    Setting.Settings.ManifestStyle = "1";
                    Setting.Settings.QRCodeStyle = "1";
                    // ReportPSF is only ever switched on here. Below 6.1.0 it is left as restored
                    // rather than turned off, whereas the Western Australia and Victoria cases set
                    // it to false.
                    if (VersionValue(Setting.Settings.POSVersion) >= VersionValue("6.1.0"))
                    {
                        Setting.Settings.ReportPSF = true;
                    }
                    // New RID system
                    Setting.Settings.AgreementStartingChar = "A";
                    Setting.Settings.AgreementNumberIdentifier = "A4";
                    Setting.Settings.AgreementNumberLength = 9;
                    Setting.Settings.MobileStartingChar = "04";
                    // Collect Trans Type
                    if (VersionValue(Setting.Settings.POSVersion) < VersionValue("6.1.0"))
                    {
                        // When resetTransactionType is true, the block below also sets
                        // CollectTransactionType to false. In this state the flag is therefore
                        // false after any reset that forces the types, whatever the version.
                        Setting.Settings.CollectTransactionType = false;
                    }
                    // Coordination services default settings
                    Setting.Settings.OnlineCSEnabled = true;
                    Setting.Settings.LocalCSEnabled = false;
                    Setting.Settings.CoordinationServicesEnabled = false;


                    // settings that might need to be teset permanently when an environment is reinstalled (likely request by the customer)
                    if (resetTransactionType)
                    {
                        Setting.Settings.CounterTransactionType = true;
                        Setting.Settings.BagdropTransactionType = true;
                        Setting.Settings.CollectTransactionType = false;
                    }

                    // Colors
                    Setting.Settings.ApplicationMainColor = "#2ab67c";
                    Setting.Settings.ImageSuffix = "_cfc";
                    Setting.Settings.MultiSchemeId = "10000";
                    Setting.Settings.VoucherPaymentText = "Other";
                    Setting.Settings.ShowTransactionTypes = true;
                        Setting.Settings.IsMDMdevice = false;
                    break;
                // Victoria uses derivation method 1, has no kiosk background and runs no version
                // checks. It also sets a block of Victoria-only fields below that the other two
                // states leave untouched.
                case "Victoria":
                    Setting.Settings.TransferManifestDerivationMethod = 1;
                    Setting.Settings.KioskBackgroundImage = "NA";
                    Setting.Settings.CRPOPortalURL = Setting.Settings.POSEnvironment == "UAT" ? "https://uat-business.refundportal.example/" : "https://business.refundportal.example/";
                    Setting.Settings.KioskpaymentWarningMode = "0";
                    Setting.Settings.ManifestStyle = "2";
                    Setting.Settings.ReportPSF = false;
                    // New RID system
                    Setting.Settings.AgreementStartingChar = "x";
                    Setting.Settings.AgreementNumberIdentifier = "x";
                    Setting.Settings.AgreementNumberLength = 0;
                    Setting.Settings.MobileStartingChar = "04";
                    // settings that might need to be teset permanently when an environment is reinstalled (likely request by the customer)
                    if (resetTransactionType)
                    {
                        // Victoria forces only the counter type on and turns Bagdrop and Collect
                        // off. When the caller passes false, the restored flags are kept.
                        Setting.Settings.CounterTransactionType = true;
                        Setting.Settings.BagdropTransactionType = false;
                        Setting.Settings.CollectTransactionType = false;
                    }
                    // Coordination services default settings
                    Setting.Settings.OnlineCSEnabled = true;
                    Setting.Settings.LocalCSEnabled = false;
                    Setting.Settings.CoordinationServicesEnabled = false;

                    // Colors
                    Setting.Settings.ApplicationMainColor = "#A3238E";
                    // Overrides the common colour and suffix that were set before the environment
                    // checks.
                    Setting.Settings.ImageSuffix = "_rit";
                    Setting.Settings.MultiSchemeId = "100020001";
                    Setting.Settings.VoucherPaymentText = "Voucher";
                    // ShowTransactionTypes is true in the other two states and false here.
                    Setting.Settings.ShowTransactionTypes = false;

                    // VIC specific
                    Setting.Settings.CRPFullLabel = "Refund point";
                    Setting.Settings.CRPFullLabel = "RP";
                    Setting.Settings.NoPostcodeCheckIsVisible = false;
                    Setting.Settings.CaptureSchemeIdForCash = false;
                    Setting.Settings.NoBagLabelSchemeId = "NA";
                    Setting.Settings.QRCodeStyle = "1";
                    Setting.Settings.BinNameText = "Bin";
                    Setting.Settings.MaxBinsPerManifest = 24; //though it was changed our customer has requested to revert to 24 only
                    Setting.Settings.PrintAssetIdQRCode = true;
                    Setting.Settings.ManifestStyle = "1";
                    Setting.Settings.ContactUsText = "Contact us on 1300 000 000 or www.refundpoint.example/vic";
                    Setting.Settings.MemberNumberLength = 11;
                    Setting.Settings.MemberNumberSuffixLength = 10;
                    Setting.Settings.IsMDMdevice = true;
                    Setting.Settings.FAQWebpage = "https://www.refundpoint.example/vic/faq/";
                    // Victoria sets IndexLink at the end of its case, while the other two states
                    // set "Index.html" at the start of theirs.
                    Setting.Settings.IndexLink = "vic_index.html";
                    break;
                default:
                    break;
            }

            // Runs after the in-memory reset and before the save, so the save that follows stores
            // whatever Setting.Settings holds after this call too. The save makes the reset
            // outlast the process; without it, RestoreSettings on the next start would bring back
            // the previous values.
            SyncReferenceDataService.CheckNewtables();
           
            // This should save it permanently
            SettingsService.SaveSettings();
        }
        catch (Exception)
        {
            // Any exception, such as a null POSEnvironment failing its first Contains call, skips
            // the save. The in-memory changes made so far stay unsaved, and the table keeps the
            // old values.
            throw;
        }
    }

    public static string GetFullVersionName()
    {
        var version = Version.Parse(Microsoft.Maui.ApplicationModel.AppInfo.VersionString);
        return $"{version.Major}.{version.Minor}.{version.Build}";
    }
    public static string GetSortableVersion()
    {
        var version = Version.Parse(Microsoft.Maui.ApplicationModel.AppInfo.VersionString);
        return $"{version.Major}.{version.Minor}.{version.Build}.{Microsoft.Maui.ApplicationModel.AppInfo.BuildString}";
    }
    /// <summary>
    /// Uses the same numbers as the sortable form but puts the build string in parentheses, for
    /// example "6.1.0 (42)". VersionValue cannot read this form: its last part "0 (42)" fails
    /// int.Parse, so it yields 0.
    /// </summary>
    public static string GetDisplayVersion()
    {
        var version = Version.Parse(Microsoft.Maui.ApplicationModel.AppInfo.VersionString);
        return $"{version.Major}.{version.Minor}.{version.Build} ({Microsoft.Maui.ApplicationModel.AppInfo.BuildString})";
    }

    /// <summary>
    /// Packs a "major.minor.patch" string into one int as major*1000 + minor*100 + patch, so
    /// "6.1.0" is 6100 and "5.9.3" is 5903. This lets the startup checks compare versions with &lt;
    /// and &gt;=.
    /// </summary>
    private static int VersionValue(string VersionString)
    {
        try
        {
            string[] Temp = VersionString.Split('.');

            if (Temp.Length == 3)
            {
                return (int.Parse(Temp[0]) * 1000) + (int.Parse(Temp[1]) * 100) + int.Parse(Temp[2]);
            }
            else
            {
                return 0;
            }
        }
        catch (Exception ex)
        {
            // A non-numeric part, where int.Parse throws, or a null string, where Split throws, is
            // logged and also returns 0. The caller therefore never sees an exception from here.
            ServiceLocator.Logger.Error(ex, "VersionValue method failed");
            return 0;
        }
    }

    /// <summary>
    /// Writes the subset of keys tied to coordination services and sync counters. SaveSettings also
    /// writes every one of these keys with the same name and type, so both methods update the same
    /// rows, and whichever runs later leaves its values. RestoreSettings loads these rows like any
    /// others.
    /// </summary>
    public static void SaveCSSettings()
    {
        UpdateSetting("bool", "IsFiveToSixUpgradeCompleted", Setting.Settings.IsFiveToSixUpgradeCompleted);
        UpdateSetting("bool", "IsFiveToSixUpgradeRequired", Setting.Settings.IsFiveToSixUpgradeRequired);
        UpdateSetting("bool", "IsHostPC", Setting.Settings.IsHostPC);
        UpdateSetting("string", "CoordinationServicesPassword", Setting.Settings.CoordinationServicesPassword);
        UpdateSetting("string", "CoordinationServicesUserId", Setting.Settings.CoordinationServicesUserId);
        UpdateSetting("string", "CoordinationServicesIPAddress", Setting.Settings.CoordinationServicesIPAddress);
        UpdateSetting("string", "CoordinationServicesCode", Setting.Settings.CoordinationServicesCode);
        UpdateSetting("int", "HeartbeatInterval", Setting.Settings.HeartbeatInterval);
        UpdateSetting("DateTime", "ReferenceDataTime", Setting.Settings.ReferenceDataTime);
        UpdateSetting("DateTime", "NextHeartbeatTime", Setting.Settings.NextHeartbeatTime);
        UpdateSetting("int", "NumberOfBinChanges", Setting.Settings.NumberOfBinChanges);
        UpdateSetting("int", "NumberOfManifestChanges", Setting.Settings.NumberOfManifestChanges);
        UpdateSetting("int", "NumberOfSettingsChanges", Setting.Settings.NumberOfSettingsChanges);
        UpdateSetting("int", "NumberOfLoyaltyChanges", Setting.Settings.NumberOfLoyaltyChanges);
        UpdateSetting("long", "LastShipperUnit", Setting.Settings.LastShipperUnit);
        UpdateSetting("long", "LastSetting", Setting.Settings.LastSetting);
        UpdateSetting("long", "LastManifest", Setting.Settings.LastManifest);
        // The key includes two trailing spaces and must stay identical to the "LastLP  " case in
        // RestoreSettings and to the matching line in SaveSettings. A different spelling would
        // write a new row that is never read back.
        UpdateSetting("long", "LastLP  ", Setting.Settings.LastLP);
        UpdateSetting("int", "CoordinationServicesTimeInterval", Setting.Settings.CoordinationServicesTimeInterval);
        UpdateSetting("bool", "CoordinationServicesUpdateManifest", Setting.Settings.CoordinationServicesUpdateManifest);
        UpdateSetting("bool", "CoordinationServicesAvailable", Setting.Settings.CoordinationServicesAvailable);
        UpdateSetting("bool", "NewCoordinationServicesEnabled", Setting.Settings.NewCoordinationServicesEnabled);
        UpdateSetting("bool", "CoordinationServicesEnabled", Setting.Settings.CoordinationServicesEnabled);
        UpdateSetting("bool", "CoordinationServicesActive", Setting.Settings.CoordinationServicesActive);
        UpdateSetting("bool", "CoordinationServicesOffline", Setting.Settings.CoordinationServicesOffline);
        UpdateSetting("DateTime", "LastWakeUp", Setting.Settings.LastWakeUp);
        UpdateSetting("string", "PendingShipperUnits", Setting.Settings.PendingShipperUnits);
        UpdateSetting("string", "RenamedShipperUnits", Setting.Settings.RenamedShipperUnits);
        UpdateSetting("string", "PendingSettings", Setting.Settings.PendingSettings);
        UpdateSetting("string", "PendingManifests", Setting.Settings.PendingManifests);
    }

    /// <summary>
    /// Persists a fixed list of Setting.Settings fields with one UpdateSetting call per key and no
    /// transaction around them. If one call throws, the keys before it are already written and the
    /// keys after it are not. Call order does not matter to RestoreSettings, which matches rows by
    /// name.
    /// </summary>
    public static void SaveSettings()
    {
        UpdateSetting("bool", "SimulateOffline", Setting.Settings.SimulateOffline);
        UpdateSetting("bool", "HaltSync", Setting.Settings.HaltSync);
        UpdateSetting("bool", "ShowSettings", Setting.Settings.ShowSettings);
        UpdateSetting("DateTime", "DatabaseOpenStartTime", Setting.Settings.DatabaseOpenStartTime);
        UpdateSetting("DateTime", "DatabaseOpenEndTime", Setting.Settings.DatabaseOpenEndTime);
        UpdateSetting("DateTime", "CurrentTaskStartTime", Setting.Settings.CurrentTaskStartTime);
        UpdateSetting("string", "CurrentTransactionId", Setting.Settings.CurrentTransactionId);
        UpdateSetting("string", "LastUploadedTransactionId", Setting.Settings.LastUploadedTransactionId);
        UpdateSetting("string", "CurrentTask", Setting.Settings.CurrentTask);
        UpdateSetting("string", "CustomerSchemeId", Setting.Settings.CustomerSchemeId);
        UpdateSetting("int", "CurrentBay", Setting.Settings.CurrentBay);
        UpdateSetting("bool", "CSNetworkCheckOK", Setting.Settings.CSNetworkCheckOK);
        UpdateSetting("string", "LastError", Setting.Settings.LastError);
        UpdateSetting("bool", "ReturnToMain", Setting.Settings.ReturnToMain);
        UpdateSetting("int", "CurrentSettingsPanel", Setting.Settings.CurrentSettingsPanel);
        UpdateSetting("int", "CurrentMainMenuPanel", Setting.Settings.CurrentMainMenuPanel);
        UpdateSetting("DateTime", "AppStartTime", Setting.Settings.AppStartTime);
        UpdateSetting("bool", "InKioskMode", Setting.Settings.InKioskMode);
        UpdateSetting("int", "CurrentAccessRequirement", Setting.Settings.CurrentAccessRequirement);
        UpdateSetting("bool", "InStartUp", Setting.Settings.InStartUp);
        UpdateSetting("bool", "DonePressRequired", Setting.Settings.DonePressRequired);
        UpdateSetting("bool", "DonePressChecked", Setting.Settings.DonePressChecked);
        UpdateSetting("int", "TotalNumberOfBays", Setting.Settings.TotalNumberOfBays);
        UpdateSetting("int", "MaxBinsPerManifest", Setting.Settings.MaxBinsPerManifest);
        UpdateSetting("bool", "RMVBinsEnabled", Setting.Settings.RMVBinsEnabled);
        UpdateSetting("int", "MaximumNumberOfBays", Setting.Settings.MaximumNumberOfBays);
        UpdateSetting("string", "RecreateBinsMode", Setting.Settings.RecreateBinsMode);
        UpdateSetting("bool", "IsFiveToSixUpgradeCompleted", Setting.Settings.IsFiveToSixUpgradeCompleted);
        UpdateSetting("bool", "IsFiveToSixUpgradeRequired", Setting.Settings.IsFiveToSixUpgradeRequired);
        UpdateSetting("bool", "IsHostPC", Setting.Settings.IsHostPC);
        UpdateSetting("string", "CoordinationServicesPassword", Setting.Settings.CoordinationServicesPassword);
        UpdateSetting("string", "CoordinationServicesUserId", Setting.Settings.CoordinationServicesUserId);
        UpdateSetting("string", "CoordinationServicesIPAddress", Setting.Settings.CoordinationServicesIPAddress);
        UpdateSetting("string", "CoordinationServicesCode", Setting.Settings.CoordinationServicesCode);
        UpdateSetting("int", "HeartbeatInterval", Setting.Settings.HeartbeatInterval);
        UpdateSetting("DateTime", "ReferenceDataTime", Setting.Settings.ReferenceDataTime);
        UpdateSetting("DateTime", "NextHeartbeatTime", Setting.Settings.NextHeartbeatTime);
        UpdateSetting("int", "NumberOfBinChanges", Setting.Settings.NumberOfBinChanges);
        UpdateSetting("int", "NumberOfManifestChanges", Setting.Settings.NumberOfManifestChanges);
        UpdateSetting("int", "NumberOfSettingsChanges", Setting.Settings.NumberOfSettingsChanges);
        UpdateSetting("int", "NumberOfLoyaltyChanges", Setting.Settings.NumberOfLoyaltyChanges);
        UpdateSetting("long", "LastShipperUnit", Setting.Settings.LastShipperUnit);
        UpdateSetting("long", "LastSetting", Setting.Settings.LastSetting);
        UpdateSetting("long", "LastManifest", Setting.Settings.LastManifest);
        UpdateSetting("long", "LastLP  ", Setting.Settings.LastLP);
        UpdateSetting("int", "CoordinationServicesTimeInterval", Setting.Settings.CoordinationServicesTimeInterval);
        UpdateSetting("bool", "CoordinationServicesUpdateManifest", Setting.Settings.CoordinationServicesUpdateManifest);
        UpdateSetting("bool", "CoordinationServicesAvailable", Setting.Settings.CoordinationServicesAvailable);
        UpdateSetting("bool", "NewCoordinationServicesEnabled", Setting.Settings.NewCoordinationServicesEnabled);
        UpdateSetting("bool", "CoordinationServicesEnabled", Setting.Settings.CoordinationServicesEnabled);
        UpdateSetting("bool", "CoordinationServicesActive", Setting.Settings.CoordinationServicesActive);
        UpdateSetting("bool", "CoordinationServicesOffline", Setting.Settings.CoordinationServicesOffline);
        UpdateSetting("DateTime", "LastWakeUp", Setting.Settings.LastWakeUp);
        UpdateSetting("string", "PendingShipperUnits", Setting.Settings.PendingShipperUnits);
        UpdateSetting("string", "RenamedShipperUnits", Setting.Settings.RenamedShipperUnits);
        UpdateSetting("string", "PendingSettings", Setting.Settings.PendingSettings);
        UpdateSetting("string", "PendingManifests", Setting.Settings.PendingManifests);
        UpdateSetting("string", "DeviceType", Setting.Settings.DeviceType);
        UpdateSetting("string", "DevicePlatform", Setting.Settings.DevicePlatform);
        UpdateSetting("string", "NetworkInfo", Setting.Settings.NetworkInfo);
        UpdateSetting("string", "POSID", Setting.Settings.POSID);
        UpdateSetting("string", "POSName", Setting.Settings.POSName);
        UpdateSetting("string", "POSLocation", Setting.Settings.POSLocation);
        UpdateSetting("string", "POSState", Setting.Settings.POSState);
        UpdateSetting("string", "POSStateAbbrev", Setting.Settings.POSStateAbbrev);
        UpdateSetting("string", "RefundContainerReturnPoint", Setting.Settings.RefundContainerReturnPoint);
        UpdateSetting("string", "ContainerReturnPoint", Setting.Settings.ContainerReturnPoint);
        UpdateSetting("string", "ContainerReturnPointName", Setting.Settings.ContainerReturnPointName);
        UpdateSetting("string", "LocationText", Setting.Settings.LocationText);
        UpdateSetting("DateTime", "LogFileDate", Setting.Settings.LogFileDate);
        UpdateSetting("bool", "LogFileUpload", Setting.Settings.LogFileUpload);
        UpdateSetting("bool", "BinDragDropDisabled", Setting.Settings.BinDragDropDisabled);
        UpdateSetting("string", "MemberIdText", Setting.Settings.MemberIdText);
        UpdateSetting("string", "RememberedBays", Setting.Settings.RememberedBays);
        UpdateSetting("int", "NumberOfCustomers", Setting.Settings.NumberOfCustomers);
        UpdateSetting("string", "ImportedMaterialTypes", Setting.Settings.ImportedMaterialTypes);
        UpdateSetting("bool", "MaterialTypesChanged", Setting.Settings.MaterialTypesChanged);
        UpdateSetting("string", "ServerIP", Setting.Settings.ServerIP);
        UpdateSetting("string", "MURL", Setting.Settings.MURL);
        UpdateSetting("string", "CustomerRegistrationURL", Setting.Settings.CustomerRegistrationURL);
        /// subscription Key can be customer confidential
        UpdateSetting("string", "SubscriptionKey", Setting.Settings.SubscriptionKey);
        UpdateSetting("string", "ApplicationMainColor", Setting.Settings.ApplicationMainColor);
        UpdateSetting("string", "ApplicationTextColor", Setting.Settings.ApplicationTextColor);
        UpdateSetting("string", "ApplicationErrorColor", Setting.Settings.ApplicationErrorColor);
        UpdateSetting("bool", "PrintAssetIdQRCode", Setting.Settings.PrintAssetIdQRCode);
        UpdateSetting("bool", "NonReceiptPrinter", Setting.Settings.NonReceiptPrinter);
        UpdateSetting("bool", "NonLabelPrinter", Setting.Settings.NonLabelPrinter);
        UpdateSetting("int", "NumberOfReceipts", Setting.Settings.NumberOfReceipts);
        UpdateSetting("string", "SelectedReceiptPrinter", Setting.Settings.SelectedReceiptPrinter);
        UpdateSetting("bool", "PrintReceiptQRCode", Setting.Settings.PrintReceiptQRCode);
        UpdateSetting("string", "SelectedLabelPrinter", Setting.Settings.SelectedLabelPrinter);
        UpdateSetting("string", "SelectedDocumentPrinter", Setting.Settings.SelectedDocumentPrinter);
        UpdateSetting("int", "ManifestCopies", Setting.Settings.ManifestCopies);
        UpdateSetting("bool", "FormatReceipts", Setting.Settings.FormatReceipts);
        UpdateSetting("string", "ReceiptMessage", Setting.Settings.ReceiptMessage);
        UpdateSetting("string", "DefaultReceiptFormat", Setting.Settings.DefaultReceiptFormat);
        UpdateSetting("string", "SelectedBluetoothDevice", Setting.Settings.SelectedBluetoothDevice);
        UpdateSetting("string", "CutterOption", Setting.Settings.CutterOption);
        UpdateSetting("string", "ReceiptOrientation", Setting.Settings.ReceiptOrientation);
        UpdateSetting("string", "LabelOrientation", Setting.Settings.LabelOrientation);
        UpdateSetting("int", "TranscationDay", Setting.Settings.TranscationDay);
        UpdateSetting("int", "DailyQuantity", Setting.Settings.DailyQuantity);
        // Goes through the double overload, so the stored DailyValue is rounded to two decimals.
        UpdateSetting("double", "DailyValue", Setting.Settings.DailyValue);
        UpdateSetting("string", "DailyMaterialTypeReference", Setting.Settings.DailyMaterialTypeReference);
        UpdateSetting("string", "DailyMaterialTypeQuantity", Setting.Settings.DailyMaterialTypeQuantity);
        UpdateSetting("string", "DailyMaterialTypePercentage", Setting.Settings.DailyMaterialTypePercentage);
        UpdateSetting("string", "LoginURL", Setting.Settings.LoginURL);
        UpdateSetting("string", "Secret", Setting.Settings.Secret);
        UpdateSetting("string", "ScreenContext", Setting.Settings.ScreenContext);
        UpdateSetting("bool", "IsNoUsers", Setting.Settings.IsNoUsers);
        UpdateSetting("bool", "LastActiveEnabled", Setting.Settings.LastActiveEnabled);
        UpdateSetting("int", "DeviceIdleTimeout", Setting.Settings.DeviceIdleTimeout);
        UpdateSetting("DateTime", "LastActiveTime", Setting.Settings.LastActiveTime);
        UpdateSetting("bool", "TControl", Setting.Settings.TControl);
        // IsDeviceEnrolled reads this row directly, so it sees the enrolled flag only after this
        // save.
        UpdateSetting("bool", "DeviceEnrolled", Setting.Settings.DeviceEnrolled);
        UpdateSetting("string", "Token", Setting.Settings.Token); // access token
        UpdateSetting("int", "MaxLoginAttempts", Setting.Settings.MaxLoginAttempts);
        UpdateSetting("int", "LoginAttempts", Setting.Settings.LoginAttempts);
        UpdateSetting("DateTime", "LastLoginTime", Setting.Settings.LastLoginTime);
        UpdateSetting("bool", "RefundsEnabled", Setting.Settings.RefundsEnabled);
        UpdateSetting("int", "PINReentryInterval", Setting.Settings.PINReentryInterval);
        UpdateSetting("DateTime", "PINReentryTime", Setting.Settings.PINReentryTime);
        UpdateSetting("bool", "ShowPIN", Setting.Settings.ShowPIN);
        UpdateSetting("DateTime", "TimeoutExpiryTime", Setting.Settings.TimeoutExpiryTime);
        UpdateSetting("string", "LastEmployeeName", Setting.Settings.LastEmployeeName);
        UpdateSetting("string", "CurrentEmployeeName", Setting.Settings.CurrentEmployeeName);
        UpdateSetting("string", "CurrentEmployeeAccess", Setting.Settings.CurrentEmployeeAccess);
        UpdateSetting("string", "CurrentEmployeeId", Setting.Settings.CurrentEmployeeId);
        UpdateSetting("DateTime", "NextSyncTime", Setting.Settings.NextSyncTime);
        UpdateSetting("DateTime", "LastFullCustSync", Setting.Settings.LastFullCustSync);
        UpdateSetting("DateTime", "LastActiveUserTime", Setting.Settings.LastActiveUserTime);
        UpdateSetting("DateTime", "LastDeltaSyncTime", Setting.Settings.LastDeltaSyncTime);
        UpdateSetting("string", "ReferencedDataStatus", Setting.Settings.ReferencedDataStatus);
        UpdateSetting("string", "TransactionSyncStatus", Setting.Settings.TransactionSyncStatus);
        UpdateSetting("string", "ReferenceSyncStatus", Setting.Settings.ReferenceSyncStatus);
        UpdateSetting("int", "ReferenceDataSyncInterval", Setting.Settings.ReferenceDataSyncInterval);
        UpdateSetting("DateTime", "LastReferenceDataSync", Setting.Settings.LastReferenceDataSync);
        UpdateSetting("bool", "ShowFullSyncWarning", Setting.Settings.ShowFullSyncWarning);
        UpdateSetting("bool", "AutoSync", Setting.Settings.AutoSync);
        UpdateSetting("bool", "SyncCustAllActive", Setting.Settings.SyncCustAllActive);
        // The type text "int64" differs from the "long" used for other 64-bit keys. The tag is
        // only stored when a row is first created, and RestoreSettings parses by name, so the tag
        // has no effect on the value.
        UpdateSetting("int64", "LastCustUpdateVal", Setting.Settings.LastCustUpdateVal);
        UpdateSetting("int64", "LastRelationshipsUpdateVal", Setting.Settings.LastRelationshipsUpdateVal);
        UpdateSetting("bool", "InitalSyncAllActive", Setting.Settings.InitalSyncAllActive);
        UpdateSetting("bool", "SyncAllActive", Setting.Settings.SyncAllActive);
        UpdateSetting("bool", "SyncCancelRequested", Setting.Settings.SyncCancelRequested);
        UpdateSetting("string", "CurrentSyncTable", Setting.Settings.CurrentSyncTable);
        UpdateSetting("int", "SyncStatus", Setting.Settings.SyncStatus);
        UpdateSetting("string", "CustomerSyncDate", Setting.Settings.CustomerSyncDate);
        UpdateSetting("string", "CurrencySymbol", Setting.Settings.CurrencySymbol);
        UpdateSetting("string", "GSTName", Setting.Settings.GSTName);
        UpdateSetting("int", "TotalNumberOfMaterialTypes", Setting.Settings.TotalNumberOfMaterialTypes);
        UpdateSetting("int", "DataRententionDays", Setting.Settings.DataRententionDays);
        UpdateSetting("string", "DefaultPaymentMethod", Setting.Settings.DefaultPaymentMethod);
        UpdateSetting("bool", "CashPaymentMethod", Setting.Settings.CashPaymentMethod);
        UpdateSetting("bool", "SchemePaymentMethod", Setting.Settings.SchemePaymentMethod);
        UpdateSetting("bool", "OtherPaymentMethod", Setting.Settings.OtherPaymentMethod);
        UpdateSetting("double", "CustomerIdThreshold", Setting.Settings.CustomerIdThreshold);
        UpdateSetting("double", "CustomerNumberOfContainersThreshold", Setting.Settings.CustomerNumberOfContainersThreshold);
        UpdateSetting("int", "CustomerDeclarationThreshold", Setting.Settings.CustomerDeclarationThreshold);
        UpdateSetting("double", "GSTPercentage", Setting.Settings.GSTPercentage);
        UpdateSetting("double", "UnitRefundAmount", Setting.Settings.UnitRefundAmount);
        UpdateSetting("int", "MaximumValueTransaction", Setting.Settings.MaximumValueTransaction);
        UpdateSetting("bool", "NoPostcodeCheckIsVisible", Setting.Settings.NoPostcodeCheckIsVisible);
        UpdateSetting("bool", "CaptureSchemeIdForCash", Setting.Settings.CaptureSchemeIdForCash);
        UpdateSetting("string", "NoBagLabelSchemeId", Setting.Settings.NoBagLabelSchemeId);
        UpdateSetting("string", "ManifestDeclaration", Setting.Settings.ManifestDeclaration);
        UpdateSetting("string", "DeviceRegistrationURL", Setting.Settings.DeviceRegistrationURL);
        UpdateSetting("string", "CRPOPortalURL", Setting.Settings.CRPOPortalURL);
        UpdateSetting("string", "TermsConditionsURL", Setting.Settings.TermsConditionsURL);
        UpdateSetting("string", "POSEnvironment", Setting.Settings.POSEnvironment);
        UpdateSetting("string", "POSEnvironmentName", Setting.Settings.POSEnvironmentName);
        UpdateSetting("int", "InstalledPOSEnvironment", Setting.Settings.InstalledPOSEnvironment);
        // RestoreSettingsIfPosVersionExists checks for this row, so the first SaveSettings call on
        // a device is what enables restoring on later starts.
        UpdateSetting("string", "POSVersion", Setting.Settings.POSVersion);
        UpdateSetting("string", "LastLoggedInPOSVersion", Setting.Settings.LastLoggedInPOSVersion);
        UpdateSetting("string", "CurrentPOSUATVersion", Setting.Settings.CurrentPOSUATVersion);
        UpdateSetting("string", "CurrentPOSProductionVersion", Setting.Settings.CurrentPOSProductionVersion);
        UpdateSetting("string", "VersionUpdateStatus", Setting.Settings.VersionUpdateStatus);
        UpdateSetting("DateTime", "VersionCheckTime", Setting.Settings.VersionCheckTime);
        // Written from POSVersion, so after each save this row and the "POSVersion" row hold the
        // same text.
        UpdateSetting("string", "LastPOSVersion", Setting.Settings.POSVersion);
        UpdateSetting("string", "MinimumWindowsOSVersion", Setting.Settings.MinimumWindowsOSVersion);
        UpdateSetting("string", "MinimumiOSOSVersion", Setting.Settings.MinimumiOSOSVersion);
        UpdateSetting("string", "ReceiptHeadingText", Setting.Settings.ReceiptHeadingText);
        UpdateSetting("string", "BinNameText", Setting.Settings.BinNameText);
        UpdateSetting("string", "CRPLabel", Setting.Settings.CRPLabel);
        UpdateSetting("string", "CRPFullLabel", Setting.Settings.CRPFullLabel);
        UpdateSetting("string", "KioskBackgroundImage", Setting.Settings.KioskBackgroundImage);
        UpdateSetting("string", "ManifestStyle", Setting.Settings.ManifestStyle);
        UpdateSetting("string", "QRCodeStyle", Setting.Settings.QRCodeStyle);
        UpdateSetting("string", "FAQWebpage", Setting.Settings.FAQWebpage);
        UpdateSetting("string", "ReceiptTextStyle", Setting.Settings.ReceiptTextStyle);
        UpdateSetting("string", "ReceiptFooterText", Setting.Settings.ReceiptFooterText);
        UpdateSetting("string", "MemberIdLabel", Setting.Settings.MemberIdLabel);
        UpdateSetting("string", "KioskpaymentWarningMode", Setting.Settings.KioskpaymentWarningMode);
        UpdateSetting("string", "ContactUsText", Setting.Settings.ContactUsText);
        UpdateSetting("string", "TermsFile", Setting.Settings.TermsFile);
    }

    /// <summary>
    /// Converts stored timestamp text back with DateTime.Parse under the current culture. Only
    /// FormatException is caught; a null argument throws ArgumentNullException, which escapes
    /// RestoreSettings.
    /// </summary>
    public static DateTime DateTimeParse(string datetime)
    {
        try
        {
            return DateTime.Parse(datetime);
        }
        catch (FormatException)
        {
            ServiceLocator.Logger.Warning("DateTimeParse Can't parse {datetime}", datetime);

            // Unreadable text becomes the current local time instead of stopping the restore, so a
            // stored "not a date" loads as now, and the warning logs the raw text.
            return DateTime.Now;
        }
    }

    /// <summary>
    /// Loads every row from the table into Setting.Settings and chooses the parser by setting name.
    /// Bools are compared with "1", timestamps go through DateTimeParse, numbers go through int,
    /// Int64 or double Parse, and everything else is copied as raw text. Rows are applied in the
    /// order GetPOSSettings returns them, and fields with no row keep their current in-memory
    /// values.
    /// </summary>
    public static void RestoreSettings()
    {
        foreach (Models.Sqlite.POSSettings dbSetting in App.App.Database.GetPOSSettings())
        {
            // Names without a case are skipped, so rows written through GetSetting or
            // UpdateSetting for other keys leave Setting.Settings unchanged here. Matching is
            // exact and case-sensitive, and if a name appears twice, the later row wins.
            switch (dbSetting.SettingName)
            {
                case "SimulateOffline":
                    // Any stored text other than "1", including "True" or null, restores false.
                    Setting.Settings.SimulateOffline = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "HaltSync":
                    Setting.Settings.HaltSync = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "ShowSettings":
                    Setting.Settings.ShowSettings = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "DatabaseOpenStartTime":
                    // DateTime values come back with Unspecified kind and without fractional
                    // seconds, as the DateTime overload of UpdateSetting wrote them.
                    Setting.Settings.DatabaseOpenStartTime = DateTimeParse(dbSetting.SettingValue);
                    break;
                case "DatabaseOpenEndTime":
                    Setting.Settings.DatabaseOpenEndTime = DateTimeParse(dbSetting.SettingValue);
                    break;
                case "CurrentTaskStartTime":
                    Setting.Settings.CurrentTaskStartTime = DateTimeParse(dbSetting.SettingValue);
                    break;
                case "CurrentTransactionId":
                    Setting.Settings.CurrentTransactionId = dbSetting.SettingValue;
                    break;
                case "LastUploadedTransactionId":
                    Setting.Settings.LastUploadedTransactionId = dbSetting.SettingValue;
                    break;
                case "CurrentTask":
                    Setting.Settings.CurrentTask = dbSetting.SettingValue;
                    break;
                case "CustomerSchemeId":
                    Setting.Settings.CustomerSchemeId = dbSetting.SettingValue;
                    break;
                case "CurrentBay":
                    // int.Parse throws on empty or non-numeric text, and nothing in this method
                    // catches it. The foreach then stops, and every row after the bad one keeps
                    // its in-memory value.
                    Setting.Settings.CurrentBay = int.Parse(dbSetting.SettingValue);
                    break;
                case "CSNetworkCheckOK":
                    Setting.Settings.CSNetworkCheckOK = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "LastError":
                    Setting.Settings.LastError = dbSetting.SettingValue;
                    break;
                case "ReturnToMain":
                    Setting.Settings.ReturnToMain = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "CurrentSettingsPanel":
                    Setting.Settings.CurrentSettingsPanel = int.Parse(dbSetting.SettingValue);
                    break;
                case "CurrentMainMenuPanel":
                    Setting.Settings.CurrentMainMenuPanel = int.Parse(dbSetting.SettingValue);
                    break;
                case "AppStartTime":
                    Setting.Settings.AppStartTime = DateTimeParse(dbSetting.SettingValue);
                    break;
                case "InKioskMode":
                    Setting.Settings.InKioskMode = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "CurrentAccessRequirement":
                    Setting.Settings.CurrentAccessRequirement = int.Parse(dbSetting.SettingValue);
                    break;
                case "InStartUp":
                    Setting.Settings.InStartUp = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "DonePressRequired":
                    Setting.Settings.DonePressRequired = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "DonePressChecked":
                    Setting.Settings.DonePressChecked = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "TotalNumberOfBays":
                    Setting.Settings.TotalNumberOfBays = int.Parse(dbSetting.SettingValue);
                    break;
                case "MaxBinsPerManifest":
                    Setting.Settings.MaxBinsPerManifest = int.Parse(dbSetting.SettingValue);
                    break;
                case "RMVBinsEnabled":
                    Setting.Settings.RMVBinsEnabled = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "MaximumNumberOfBays":
                    Setting.Settings.MaximumNumberOfBays = int.Parse(dbSetting.SettingValue);
                    break;
                case "RecreateBinsMode":
                    Setting.Settings.RecreateBinsMode = dbSetting.SettingValue;
                    break;
                case "IsHostPC":
                    Setting.Settings.IsHostPC = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "CoordinationServicesPassword":
                    Setting.Settings.CoordinationServicesPassword = dbSetting.SettingValue;
                    break;
                case "CoordinationServicesUserId":
                    Setting.Settings.CoordinationServicesUserId = dbSetting.SettingValue;
                    break;
                case "CoordinationServicesIPAddress":
                    Setting.Settings.CoordinationServicesIPAddress = dbSetting.SettingValue;
                    break;
                case "CoordinationServicesCode":
                    Setting.Settings.CoordinationServicesCode = dbSetting.SettingValue;
                    break;
                case "HeartbeatInterval":
                    Setting.Settings.HeartbeatInterval = int.Parse(dbSetting.SettingValue);
                    break;
                case "ReferenceDataTime":
                    Setting.Settings.ReferenceDataTime = DateTimeParse(dbSetting.SettingValue);
                    break;
                case "NextHeartbeatTime":
                    Setting.Settings.NextHeartbeatTime = DateTimeParse(dbSetting.SettingValue);
                    break;
                case "NumberOfBinChanges":
                    Setting.Settings.NumberOfBinChanges = int.Parse(dbSetting.SettingValue);
                    break;
                case "NumberOfManifestChanges":
                    Setting.Settings.NumberOfManifestChanges = int.Parse(dbSetting.SettingValue);
                    break;
                case "NumberOfSettingsChanges":
                    Setting.Settings.NumberOfSettingsChanges = int.Parse(dbSetting.SettingValue);
                    break;
                case "NumberOfLoyaltyChanges":
                    Setting.Settings.NumberOfLoyaltyChanges = int.Parse(dbSetting.SettingValue);
                    break;
                case "LastShipperUnit":
                    Setting.Settings.LastShipperUnit = Int64.Parse(dbSetting.SettingValue);
                    break;
                case "LastSetting":
                    Setting.Settings.LastSetting = Int64.Parse(dbSetting.SettingValue);
                    break;
                case "LastManifest":
                    Setting.Settings.LastManifest = Int64.Parse(dbSetting.SettingValue);
                    break;
                // Matches the key with two trailing spaces that SaveSettings and SaveCSSettings
                // use when writing LastLP.
                case "LastLP  ":
                    Setting.Settings.LastLP = Int64.Parse(dbSetting.SettingValue);
                    break;
                case "CoordinationServicesTimeInterval":
                    Setting.Settings.CoordinationServicesTimeInterval = int.Parse(dbSetting.SettingValue);
                    break;
                case "CoordinationServicesUpdateManifest":
                    Setting.Settings.CoordinationServicesUpdateManifest = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "CoordinationServicesAvailable":
                    Setting.Settings.CoordinationServicesAvailable = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "NewCoordinationServicesEnabled":
                    Setting.Settings.NewCoordinationServicesEnabled = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "CoordinationServicesEnabled":
                    Setting.Settings.CoordinationServicesEnabled = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "CoordinationServicesActive":
                    Setting.Settings.CoordinationServicesActive = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "CoordinationServicesOffline":
                    Setting.Settings.CoordinationServicesOffline = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "LastWakeUp":
                    Setting.Settings.LastWakeUp = DateTimeParse(dbSetting.SettingValue);
                    break;
                case "PendingShipperUnits":
                    Setting.Settings.PendingShipperUnits = dbSetting.SettingValue;
                    break;
                case "RenamedShipperUnits":
                    Setting.Settings.RenamedShipperUnits = dbSetting.SettingValue;
                    break;
                case "PendingSettings":
                    Setting.Settings.PendingSettings = dbSetting.SettingValue;
                    break;
                case "PendingManifests":
                    Setting.Settings.PendingManifests = dbSetting.SettingValue;
                    break;
                case "DeviceType":
                    Setting.Settings.DeviceType = dbSetting.SettingValue;
                    break;
                case "DevicePlatform":
                    Setting.Settings.DevicePlatform = dbSetting.SettingValue;
                    break;
                case "NetworkInfo":
                    Setting.Settings.NetworkInfo = dbSetting.SettingValue;
                    break;
                case "POSID":
                    Setting.Settings.POSID = dbSetting.SettingValue;
                    break;
                case "POSName":
                    Setting.Settings.POSName = dbSetting.SettingValue;
                    break;
                case "POSLocation":
                    Setting.Settings.POSLocation = dbSetting.SettingValue;
                    break;
                case "POSState":
                    Setting.Settings.POSState = dbSetting.SettingValue;
                    break;
                case "POSStateAbbrev":
                    Setting.Settings.POSStateAbbrev = dbSetting.SettingValue;
                    break;
                case "RefundContainerReturnPoint":
                    Setting.Settings.RefundContainerReturnPoint = dbSetting.SettingValue;
                    break;
                case "ContainerReturnPoint":
                    Setting.Settings.ContainerReturnPoint = dbSetting.SettingValue;
                    break;
                case "ContainerReturnPointName":
                    Setting.Settings.ContainerReturnPointName = dbSetting.SettingValue;
                    break;
                case "LocationText":
                    Setting.Settings.LocationText = dbSetting.SettingValue;
                    break;
                case "LogFileDate":
                    Setting.Settings.LogFileDate = DateTimeParse(dbSetting.SettingValue);
                    break;
                case "LogFileUpload":
                    Setting.Settings.LogFileUpload = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "BinDragDropDisabled":
                    Setting.Settings.BinDragDropDisabled = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "MemberIdText":
                    Setting.Settings.MemberIdText = dbSetting.SettingValue;
                    break;
                case "RememberedBays":
                    Setting.Settings.RememberedBays = dbSetting.SettingValue;
                    break;
                case "NumberOfCustomers":
                    Setting.Settings.NumberOfCustomers = int.Parse(dbSetting.SettingValue);
                    break;
                case "ImportedMaterialTypes":
                    Setting.Settings.ImportedMaterialTypes = dbSetting.SettingValue;
                    break;
                case "MaterialTypesChanged":
                    Setting.Settings.MaterialTypesChanged = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "ServerIP":
                    Setting.Settings.ServerIP = dbSetting.SettingValue;
                    break;
                case "MURL":
                    Setting.Settings.MURL = dbSetting.SettingValue;
                    break;
                case "CustomerRegistrationURL":
                    Setting.Settings.CustomerRegistrationURL = dbSetting.SettingValue;
                    break;
                case "SubscriptionKey":
                    Setting.Settings.SubscriptionKey = dbSetting.SettingValue;
                    break;
                case "ApplicationMainColor":
                    Setting.Settings.ApplicationMainColor = dbSetting.SettingValue;
                    break;
                case "ApplicationTextColor":
                    Setting.Settings.ApplicationTextColor = dbSetting.SettingValue;
                    break;
                case "ApplicationErrorColor":
                    Setting.Settings.ApplicationErrorColor = dbSetting.SettingValue;
                    break;
                case "PrintAssetIdQRCode":
                    Setting.Settings.PrintAssetIdQRCode = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "NonReceiptPrinter":
                    Setting.Settings.NonReceiptPrinter = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "NonLabelPrinter":
                    Setting.Settings.NonLabelPrinter = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "NumberOfReceipts":
                    Setting.Settings.NumberOfReceipts = int.Parse(dbSetting.SettingValue);
                    break;
                case "SelectedReceiptPrinter":
                    Setting.Settings.SelectedReceiptPrinter = dbSetting.SettingValue;
                    break;
                case "PrintReceiptQRCode":
                    Setting.Settings.PrintReceiptQRCode = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "SelectedLabelPrinter":
                    Setting.Settings.SelectedLabelPrinter = dbSetting.SettingValue;
                    break;
                case "SelectedDocumentPrinter":
                    Setting.Settings.SelectedDocumentPrinter = dbSetting.SettingValue;
                    break;
                case "ManifestCopies":
                    Setting.Settings.ManifestCopies = int.Parse(dbSetting.SettingValue);
                    break;
                case "FormatReceipts":
                    Setting.Settings.FormatReceipts = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "ReceiptMessage":
                    Setting.Settings.ReceiptMessage = dbSetting.SettingValue;
                    break;
                case "DefaultReceiptFormat":
                    Setting.Settings.DefaultReceiptFormat = dbSetting.SettingValue;
                    break;
                case "SelectedBluetoothDevice":
                    Setting.Settings.SelectedBluetoothDevice = dbSetting.SettingValue;
                    break;
                case "CutterOption":
                    Setting.Settings.CutterOption = dbSetting.SettingValue;
                    break;
                case "ReceiptOrientation":
                    Setting.Settings.ReceiptOrientation = dbSetting.SettingValue;
                    break;
                case "LabelOrientation":
                    Setting.Settings.LabelOrientation = dbSetting.SettingValue;
                    break;
                case "TranscationDay":
                    Setting.Settings.TranscationDay = int.Parse(dbSetting.SettingValue);
                    break;
                case "DailyQuantity":
                    Setting.Settings.DailyQuantity = int.Parse(dbSetting.SettingValue);
                    break;
                case "DailyValue":
                    // double.Parse uses the current culture, matching the "0.00" text the double
                    // overload wrote under the same culture. The restored value keeps only two
                    // decimals.
                    Setting.Settings.DailyValue = double.Parse(dbSetting.SettingValue);
                    break;
                case "DailyMaterialTypeReference":
                    Setting.Settings.DailyMaterialTypeReference = dbSetting.SettingValue;
                    break;
                case "DailyMaterialTypeQuantity":
                    Setting.Settings.DailyMaterialTypeQuantity = dbSetting.SettingValue;
                    break;
                case "DailyMaterialTypePercentage":
                    Setting.Settings.DailyMaterialTypePercentage = dbSetting.SettingValue;
                    break;
                case "LoginURL":
                    Setting.Settings.LoginURL = dbSetting.SettingValue;
                    break;
                case "Secret":
                    Setting.Settings.Secret = dbSetting.SettingValue;
                    break;
                case "ScreenContext":
                    Setting.Settings.ScreenContext = dbSetting.SettingValue;
                    break;
                case "IsNoUsers":
                    Setting.Settings.IsNoUsers = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "LastActiveEnabled":
                    Setting.Settings.LastActiveEnabled = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "DeviceIdleTimeout":
                    Setting.Settings.DeviceIdleTimeout = int.Parse(dbSetting.SettingValue);
                    break;
                case "LastActiveTime":
                    Setting.Settings.LastActiveTime = DateTimeParse(dbSetting.SettingValue);
                    break;
                case "TControl":
                    Setting.Settings.TControl = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "DeviceEnrolled":
                    Setting.Settings.DeviceEnrolled = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "Token":
                    Setting.Settings.Token = dbSetting.SettingValue;
                    break;
                case "MaxLoginAttempts":
                    Setting.Settings.MaxLoginAttempts = int.Parse(dbSetting.SettingValue);
                    break;
                case "LoginAttempts":
                    Setting.Settings.LoginAttempts = int.Parse(dbSetting.SettingValue);
                    break;
                case "LastLoginTime":
                    Setting.Settings.LastLoginTime = DateTimeParse(dbSetting.SettingValue);
                    break;
                case "RefundsEnabled":
                    Setting.Settings.RefundsEnabled = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "PINReentryInterval":
                    Setting.Settings.PINReentryInterval = int.Parse(dbSetting.SettingValue);
                    break;
                case "PINReentryTime":
                    Setting.Settings.PINReentryTime = DateTimeParse(dbSetting.SettingValue);
                    break;
                case "ShowPIN":
                    Setting.Settings.ShowPIN = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "TimeoutExpiryTime":
                    Setting.Settings.TimeoutExpiryTime = DateTimeParse(dbSetting.SettingValue);
                    break;
                case "LastEmployeeName":
                    Setting.Settings.LastEmployeeName = dbSetting.SettingValue;
                    break;
                case "CurrentEmployeeName":
                    Setting.Settings.CurrentEmployeeName = dbSetting.SettingValue;
                    break;
                case "CurrentEmployeeAccess":
                    Setting.Settings.CurrentEmployeeAccess = dbSetting.SettingValue;
                    break;
                case "CurrentEmployeeId":
                    Setting.Settings.CurrentEmployeeId = dbSetting.SettingValue;
                    break;
                case "NextSyncTime":
                    Setting.Settings.NextSyncTime = DateTimeParse(dbSetting.SettingValue);
                    break;
                case "LastFullCustSync":
                    Setting.Settings.LastFullCustSync = DateTimeParse(dbSetting.SettingValue);
                    break;
                case "LastActiveUserTime":
                    Setting.Settings.LastActiveUserTime = DateTimeParse(dbSetting.SettingValue);
                    break;
                case "LastDeltaSyncTime":
                    Setting.Settings.LastDeltaSyncTime = DateTimeParse(dbSetting.SettingValue);
                    break;
                case "ReferencedDataStatus":
                    Setting.Settings.ReferencedDataStatus = dbSetting.SettingValue;
                    break;
                case "TransactionSyncStatus":
                    Setting.Settings.TransactionSyncStatus = dbSetting.SettingValue;
                    break;
                case "ReferenceSyncStatus":
                    Setting.Settings.ReferenceSyncStatus = dbSetting.SettingValue;
                    break;
                case "ReferenceDataSyncInterval":
                    Setting.Settings.ReferenceDataSyncInterval = int.Parse(dbSetting.SettingValue);
                    break;
                case "LastReferenceDataSync":
                    Setting.Settings.LastReferenceDataSync = DateTimeParse(dbSetting.SettingValue);
                    break;
                case "ShowFullSyncWarning":
                    Setting.Settings.ShowFullSyncWarning = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "AutoSync":
                    Setting.Settings.AutoSync = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "SyncCustAllActive":
                    Setting.Settings.SyncCustAllActive = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "LastCustUpdateVal":
                    // Int64.Parse accepts the full 64-bit range that the long overload of
                    // UpdateSetting writes.
                    Setting.Settings.LastCustUpdateVal = Int64.Parse(dbSetting.SettingValue);
                    break;
                case "LastRelationshipsUpdateVal":
                    Setting.Settings.LastRelationshipsUpdateVal = Int64.Parse(dbSetting.SettingValue);
                    break;
                case "InitalSyncAllActive":
                    Setting.Settings.InitalSyncAllActive = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "SyncAllActive":
                    Setting.Settings.SyncAllActive = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "SyncCancelRequested":
                    Setting.Settings.SyncCancelRequested = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "CurrentSyncTable":
                    Setting.Settings.CurrentSyncTable = dbSetting.SettingValue;
                    break;
                case "SyncStatus":
                    Setting.Settings.SyncStatus = int.Parse(dbSetting.SettingValue);
                    break;
                case "CustomerSyncDate":
                    Setting.Settings.CustomerSyncDate = dbSetting.SettingValue;
                    break;
                case "CurrencySymbol":
                    Setting.Settings.CurrencySymbol = dbSetting.SettingValue;
                    break;
                case "GSTName":
                    Setting.Settings.GSTName = dbSetting.SettingValue;
                    break;
                case "TotalNumberOfMaterialTypes":
                    Setting.Settings.TotalNumberOfMaterialTypes = int.Parse(dbSetting.SettingValue);
                    break;
                case "DataRententionDays":
                    Setting.Settings.DataRententionDays = int.Parse(dbSetting.SettingValue);
                    break;
                case "DefaultPaymentMethod":
                    Setting.Settings.DefaultPaymentMethod = dbSetting.SettingValue;
                    break;
                case "CashPaymentMethod":
                    Setting.Settings.CashPaymentMethod = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "SchemePaymentMethod":
                    Setting.Settings.SchemePaymentMethod = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "OtherPaymentMethod":
                    Setting.Settings.OtherPaymentMethod = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "CustomerIdThreshold":
                    Setting.Settings.CustomerIdThreshold = double.Parse(dbSetting.SettingValue);
                    break;
                case "CustomerNumberOfContainersThreshold":
                    Setting.Settings.CustomerNumberOfContainersThreshold = double.Parse(dbSetting.SettingValue);
                    break;
                case "CustomerDeclarationThreshold":
                    Setting.Settings.CustomerDeclarationThreshold = int.Parse(dbSetting.SettingValue);
                    break;
                case "GSTPercentage":
                    Setting.Settings.GSTPercentage = double.Parse(dbSetting.SettingValue);
                    break;
                case "UnitRefundAmount":
                    Setting.Settings.UnitRefundAmount = double.Parse(dbSetting.SettingValue);
                    break;
                case "MaximumValueTransaction":
                    Setting.Settings.MaximumValueTransaction = int.Parse(dbSetting.SettingValue);
                    break;
                case "NoPostcodeCheckIsVisible":
                    Setting.Settings.NoPostcodeCheckIsVisible = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "CaptureSchemeIdForCash":
                    Setting.Settings.CaptureSchemeIdForCash = (dbSetting.SettingValue == "1" ? true : false);
                    break;
                case "NoBagLabelSchemeId":
                    Setting.Settings.NoBagLabelSchemeId = dbSetting.SettingValue;
                    break;
                case "ManifestDeclaration":
                    Setting.Settings.ManifestDeclaration = dbSetting.SettingValue;
                    break;
                case "DeviceRegistrationURL":
                    Setting.Settings.DeviceRegistrationURL = dbSetting.SettingValue;
                    break;
                case "CRPOPortalURL":
                    Setting.Settings.CRPOPortalURL = dbSetting.SettingValue;
                    break;
                case "TermsConditionsURL":
                    Setting.Settings.TermsConditionsURL = dbSetting.SettingValue;
                    break;
                case "POSEnvironment":
                    // Restored exactly as stored. ResetSettingsOnStartUp later maps text
                    // containing UAT, PROD or Production to "UAT" or "PROD" and derives POSState
                    // from the state part.
                    Setting.Settings.POSEnvironment = dbSetting.SettingValue;
                    break;
                case "POSEnvironmentName":
                    Setting.Settings.POSEnvironmentName = dbSetting.SettingValue;
                    break;
                case "InstalledPOSEnvironment":
                    Setting.Settings.InstalledPOSEnvironment = int.Parse(dbSetting.SettingValue);
                    break;
                case "POSVersion":
                    // ResetSettingsOnStartUp overwrites this with the running version, so the
                    // restored value lasts only until that reset runs.
                    Setting.Settings.POSVersion = dbSetting.SettingValue;
                    break;
                case "LastLoggedInPOSVersion":
                    Setting.Settings.LastLoggedInPOSVersion = dbSetting.SettingValue;
                    break;
                case "CurrentPOSUATVersion":
                    Setting.Settings.CurrentPOSUATVersion = dbSetting.SettingValue;
                    break;
                case "CurrentPOSProductionVersion":
                    Setting.Settings.CurrentPOSProductionVersion = dbSetting.SettingValue;
                    break;
                case "VersionUpdateStatus":
                    Setting.Settings.VersionUpdateStatus = dbSetting.SettingValue;
                    break;
                case "VersionCheckTime":
                    Setting.Settings.VersionCheckTime = DateTimeParse(dbSetting.SettingValue);
                    break;
                case "LastPOSVersion":
                    // Fills POSVersion as well. SaveSettings writes both rows from the same field,
                    // so the two cases normally set the same text; the row enumerated later
                    // decides only when the two differ.
                    Setting.Settings.POSVersion = dbSetting.SettingValue;
                    break;
                case "MinimumWindowsOSVersion":
                    Setting.Settings.MinimumWindowsOSVersion = dbSetting.SettingValue;
                    break;
                case "MinimumiOSOSVersion":
                    Setting.Settings.MinimumiOSOSVersion = dbSetting.SettingValue;
                    break;
                case "ReceiptHeadingText":
                    Setting.Settings.ReceiptHeadingText = dbSetting.SettingValue;
                    break;
                case "BinNameText":
                    Setting.Settings.BinNameText = dbSetting.SettingValue;
                    break;
                case "CRPLabel":
                    Setting.Settings.CRPLabel = dbSetting.SettingValue;
                    break;
                case "CRPFullLabel":
                    Setting.Settings.CRPFullLabel = dbSetting.SettingValue;
                    break;
                case "KioskBackgroundImage":
                    Setting.Settings.KioskBackgroundImage = dbSetting.SettingValue;
                    break;
                case "ManifestStyle":
                    Setting.Settings.ManifestStyle = dbSetting.SettingValue;
                    break;
                case "QRCodeStyle":
                    Setting.Settings.QRCodeStyle = dbSetting.SettingValue;
                    break;
                case "FAQWebpage":
                    Setting.Settings.FAQWebpage = dbSetting.SettingValue;
                    break;
                case "ReceiptTextStyle":
                    Setting.Settings.ReceiptTextStyle = dbSetting.SettingValue;
                    break;
                case "ReceiptFooterText":
                    Setting.Settings.ReceiptFooterText = dbSetting.SettingValue;
                    break;
                case "MemberIdLabel":
                    Setting.Settings.MemberIdLabel = dbSetting.SettingValue;
                    break;
                case "KioskpaymentWarningMode":
                    Setting.Settings.KioskpaymentWarningMode = dbSetting.SettingValue;
                    break;
                case "ContactUsText":
                    Setting.Settings.ContactUsText = dbSetting.SettingValue;
                    break;
                // A key added to SaveSettings needs a matching case here, or its value is written
                // but never read back into Setting.Settings.
                case "TermsFile":
                    Setting.Settings.TermsFile = dbSetting.SettingValue;
                    break;
            }
        }
    }
}
