/*
 * Wraps software version metadata in a deviceSoftwareVersion property, which the constructor fills
 * with an empty MetaData so it is not null after construction. MetaData holds version, installer
 * and forcing details and decides whether an upgrade is forced.
 */
using System;

namespace BELVADOR.Models.Sqlite
{
    public class MetaDataWrapper
    {
        public MetaDataWrapper()
        {
            deviceSoftwareVersion = new MetaData();
        }
        public MetaData deviceSoftwareVersion { get; set; }
    }

    public class MetaData
    {
        public String versionNumber { get; set; }
        public bool forcedInstallation { get; set; }
        public DateTime forceInstallBy { get; set; }
        public String notes { get; set; }
        public String pcInstallerUrl { get; set; }
        public String iosInstallerUrl { get; set; }

        /// <summary>
        /// Checks whether POS must force an upgrade
        /// </summary>
        public bool IsForcedUpgradeRequired()
        {
            // True only when forcedInstallation is set and forceInstallBy has already passed in
            // local time. For example, forced with a deadline of yesterday gives true, and with
            // tomorrow gives false. An unset forceInstallBy is DateTime.MinValue, so the flag
            // alone yields true.
            return this.forcedInstallation && this.forceInstallBy < DateTime.Now;
        }

    }
}
