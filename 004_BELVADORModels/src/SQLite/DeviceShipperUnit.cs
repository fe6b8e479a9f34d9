/*
 * Each row links a shipper unit asset to a device, with material type, quantity, status and last
 * update time. Both links are stored as strings.
 */
using System;
using SQLite;

namespace BELVADOR.Models.Sqlite
{
    /// <summary>
    /// Intersection table of ShipperUnit and Device(POS).
    /// </summary>
    public class DeviceShipperUnit
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public string AssetId { get; set; }
        public string DeviceId { get; set; }
        public string MaterialType { get; set; }
        public long Quantity { get; set; }
        public string Status { get; set; }
        public DateTime LastUpdatedOn { get; set; }
    }
}
