/*
 * Software version record with download links and notes. The Unique attribute keeps Number
 * distinct across rows, and the forced flag and deadline are nullable. It declares no primary key.
 */
using SQLite;
using System;

namespace BELVADOR.Models.Sqlite
{
    public class Version
    {
        public Boolean? Forced { get; set; }

        public DateTime? ForceInstallBy { get; set; }

        public String Information { get; set; }

        public String IosDownloadUrl { get; set; }

        [Unique]
        public String Number { get; set; }

        public String PcDownloadUrl { get; set; }
    }
}
