/*
 * Stores one printer as a local SQLite row, keyed by PrinterId, with the lowercase id,
 * connectionID and other details plus enabled and default flags as plain columns.
 */
using BELVADOR.Models.Sqlite;
using SQLite;

namespace BELVADOR.Models
{
    public class Printer
    {
        /// <summary>
        /// With AutoIncrement, a row inserted while PrinterId is 0 gets the next free key.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long PrinterId { get; set; }

        public string id { get; set; }
        public int connectionID { get; set; }
        public string name { get; set; }
        public string manufacturer { get; set; }
        public string modelNumber { get; set; }
        public string serialNumber { get; set; }
        public bool connected { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsDefault { get; set; }

        public Printer()
        {
        }
    }
}
