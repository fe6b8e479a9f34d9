/*
 * Defines a SQLite row for a shipper unit type, with a name, default flag, weight and update time.
 * It also defines a DTO with string ids and an integer empty weight and volume.
 */
using SQLite;
using System;
using System.Windows.Input;

namespace BELVADOR.Models.Sqlite
{
    public class ShipperUnitType
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public String Name { get; set; }
        public bool IsDefault { get; set; }
        public Double Weight { get; set; }
        public DateTime LastUpdatedOn { get; set; }
        /// <summary>
        /// Holds a command object rather than row data, and its setter is private, so only code
        /// inside this class can assign it.
        /// </summary>
        public ICommand DeleteClickedCommand { get; private set; }
    }

    public class ShipperUnitTypeDto
    {
        public string shipperUnitTypeId { get; set; }
        public string processorSiteNumber { get; set; }
        public string shipperUnitType { get; set; }
        /// <summary>
        /// An int, while the row's Weight is Double, so fractional weights cannot be carried in
        /// this shape.
        /// </summary>
        public int emptyWeight { get; set; }
        public int volume { get; set; }
    }
}
