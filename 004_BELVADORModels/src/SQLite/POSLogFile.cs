/*
 * Tracks a log file for upload: its name, full path, byte size, date and state, with UploadedOn
 * left null until an upload time is stored.
 */
using System;
using BELVADOR.Enum;
using SQLite;

namespace BELVADOR.Models.Sqlite
{
    public class POSLogFile
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }

        public string FileName { get; set; }

        public string FullName { get; set; }

        public long Size { get; set; }

        public LogFileState State { get; set; }
        public DateTime FileDate { get; set; }

        public DateTime? UploadedOn { get; set; }
    }
}
