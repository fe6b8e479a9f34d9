/*
 * Stores one task row with its type text, a path and a RunAfter time, keyed by an auto-assigned
 * Id.
 */
using System;
using SQLite;

namespace BELVADOR.Models.Sqlite
{
    public class MaintenanceTask
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }

        public string Path { get; set; }

        public DateTime RunAfter { get; set; }

        public string Type { get; set; }
    }
}
