/*
 * SQLite row for a named setting with a type, a value stored as text and a last update time.
 */
using SQLite;
using System;

namespace BELVADOR.Models.Sqlite
{
    public class POSSetting
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }
        public DateTime LastUpdatedOn { get; set; }
    }
}
