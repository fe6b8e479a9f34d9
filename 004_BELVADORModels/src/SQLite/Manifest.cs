/*
 * SQLite row for a manifest with a license plate, transfer flag, integer state and total weight.
 * It links to processor, carrier and creating employee by numeric ids and records creation, update
 * and upload times.
 */
using SQLite;
using System;

namespace BELVADOR.Models.Sqlite
{
    public class Manifest
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public string ManifestId { get; set; }
        public string LicensePlate { get; set; }
        public bool IsTransfer { get; set; }
        public int State { get; set; }
        public decimal TotalWeight { get; set; }
        public long ProcessorId { get; set; }
        public long CarrierId { get; set; }
        public long CreatedEmployeeId { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime LastUpdatedOn { get; set; }
        /// <summary>
        /// Nullable, unlike the other two timestamps, so a manifest can be saved before it has an
        /// upload time.
        /// </summary>
        public DateTime? UploadedOn { get; set; }
    } 
}
