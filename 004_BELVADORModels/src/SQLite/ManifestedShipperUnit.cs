/*
 * Plain class with no SQLite attributes describing one shipper unit on a manifest. It carries
 * asset and material type details, a bay description, weights, quantities, state, timestamps with
 * the employees involved, and a version number.
 */
using System;

namespace BELVADOR.Models.Sqlite
{
    public class ManifestedShipperUnit
    {
        public long Id { get; set; }
        public string AssetId { get; set; }
        public string MaterialTypeDescription { get; set; }
        public string BayDescription { get; set; }
        public string MaterialTypeImage { get; set; }
        public long Quantity { get; set; }
        public int State { get; set; }
        public decimal Weight { get; set; }
        public DateTime CreatedOn { get; set; }
        public decimal EmptyWeight { get; set; }
        public long ActiveEmployeeId { get; set; }
        public DateTime ActiveOn { get; set; }
        public long ClosedEmployeeId { get; set; }
        /// <summary>
        /// Not nullable, so an unset value reads as DateTime.MinValue rather than null, as does
        /// ActiveOn.
        /// </summary>
        public DateTime ClosedOn { get; set; }
        /// <summary>
        /// The only nullable weight, so it can be absent, while Weight and EmptyWeight default to
        /// zero.
        /// </summary>
        public decimal? ConvertedWeight { get; set; }
        public string CoordinationId { get; set; }
        public long CreatedEmployeeId { get; set; }
        public long MaterialTypeId { get; set; }
        /// <summary>
        /// A string, kept apart from the numeric MaterialTypeId above.
        /// </summary>
        public string MaterialTypeMaterialTypeId { get; set; }
        public long TransactionQuantity { get; set; }
        public long TransactionQuantityRemote { get; set; }
        public long Version { get; set; }
        public bool AssetChecked { get; set; }
    }
}
