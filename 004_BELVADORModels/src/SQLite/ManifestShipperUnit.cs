/*
 * SQLite row linking a manifest to a shipper unit by their numeric ids, stamped with a last update
 * time.
 */
using SQLite;
using System;

namespace BELVADOR.Models.Sqlite
{
    public class ManifestShipperUnit
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        /// <summary>
        /// A long, the type of Manifest.Id; Manifest.ManifestId is a string.
        /// </summary>
        public long ManifestId { get; set; }
        public long ShipperUnitId { get; set; }
        public DateTime LastUpdatedOn { get; set; }
    } 
}
