/*
 * SQLite row describing a bin type with its weight, volume, default flag and last update time.
 */
using SQLite;
using System;
using System.Windows.Input;

namespace BELVADOR.Models.Sqlite
{
    public class BinType
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public string shipperUnitTypeId { get; set; }
        public string Name { get; set; }
        public string processorSiteNumber { get; set; }
        public Boolean IsDefault { get; set; }
        public Double Weight { get; set; }
        public Double Volume { get; set; }
        public DateTime LastUpdatedOn { get; set; }
        /// <summary>
        /// Holds a command object rather than row data, and its setter is private, so only code
        /// inside this class can assign it.
        /// </summary>
        public ICommand DeleteClickedCommand { get; private set; }
    }
}
