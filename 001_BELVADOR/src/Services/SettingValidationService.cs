/*
 * Validates values entered for setup settings. Each method returns an empty string when the value
 * is acceptable and a message for the user otherwise, so callers test for string.Empty rather than
 * catching exceptions. CheckNumberOfBays also queries the database through CheckForActiveBins, so
 * lowering the bay count is refused while an active bin still lists a bay above the new count.
 */
using BELVADOR.App.UI.Services;
using BELVADOR.Enum;
using BELVADOR.Models;
using BELVADOR.Models.Sqlite;
using BELVADOR.Setting;
using System;
using System.Collections.Generic;
using System.Diagnostics.Metrics;
using static BELVADOR.App.UI.POSConstants;

namespace BELVADOR.Services
{
    public static class SettingValidationService
    {

        /// <summary>
        /// Checks run in order and the first failure wins: blank after trimming, then length, then
        /// numeric. For example, " 1234567 " trims to seven characters and gets the length message,
        /// while "12345678" passes. A null argument throws at the first Trim instead of returning a
        /// message.
        /// </summary>
        public static string CheckCSCode(string CoordinationServicesCode)
        {

            if (CoordinationServicesCode.Trim() == string.Empty)
            {
                return "Coordination Services Code cannot be blank";
            }

            if (CoordinationServicesCode.Trim().Length != 8)
            {
                return "Coordination Services Code must be 8 characters long";
            }

            int codeTrial;
            if (int.TryParse(CoordinationServicesCode.Trim(), out codeTrial) == false)
            {
                return "Coordination Services Code must be numeric";
            }

            return string.Empty;
        }

        /// <summary>
        /// Accepts "localhost" (the host PC's own value) or four dot-separated numbers from 0 to 255.
        /// </summary>
        public static string CheckIPAddress(string IPAddress)
        {
            // The match is exact and case-sensitive, so "Localhost" falls through to the IPv4
            // check and fails there.
            if (IPAddress == "localhost")
            {
                return string.Empty;
            }

            string[] parts = IPAddress.Split('.');
            if (parts.Length != 4 || parts.Any(p => !byte.TryParse(p, System.Globalization.NumberStyles.None, null, out _)))
            {
                return "Host IP address must be localhost or an IPv4 address";
            }

            return string.Empty;
        }

        public static string CheckNumberOfBays(int NumberOfBays)
        {
            try
            {
                // flush any changes through because we dont have an OnChanged event
                var currentValue = Settings.TotalNumberOfBays;

                // The bounds are checked before the database query, so out-of-range input never
                // reaches CheckForActiveBins.
                if (NumberOfBays < 1)
                {
                    return "There must be at least one bay";
                }

                if (NumberOfBays > Settings.MaximumNumberOfBays)
                {
                    return "Number of bays cannot exceed " + Settings.MaximumNumberOfBays;
                }

                if (CheckForActiveBins(NumberOfBays))
                {
                    return "Cannot reduce number of bays because active bins exist.";

                }

                return string.Empty;
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, " failed");
                throw;
            }
        }

        /// <summary>
        /// Returns true when any active bin lists a bay number above newValue. For newValue 3, a
        /// bin with bays "2,4" returns true at 4. Entries that do not parse as integers are
        /// skipped.
        /// </summary>
        private static bool CheckForActiveBins(int newValue)
        {
            try
            {

                List<ShipperUnit> shipperUnits = App.App.Database.GetShipperUnits(ShipperUnitState.Active);


                foreach (ShipperUnit su in shipperUnits)
                {
                    if (su.BayDescription != null)
                    {
                        string[] abd = su.BayDescription.Split(',');
                        // Every entry is examined, including a single bay such as "5", so any
                        // listed bay above the new count blocks a reduction.
                        if (abd.Length > 0)
                        {
                            for (int i = 0; i < abd.Length; i++)
                            {
                                int bayTest = 0;

                                if (int.TryParse(abd[i], out bayTest))
                                {
                                    if (bayTest > newValue)
                                    {
                                        return true;

                                    }
                                }

                            }
                        }
                    }
                }

                return false;
            }
            catch (Exception e)
            {
                // A database or parsing error is logged and reported as no active bins, which lets
                // the bay change go through.
                ServiceLocator.Logger.Information("Error swallowed in CheckForActiveBins :" + e.Message);
                return false;
            }
        }

    }
}
