/*
 * Plain data holder for one shipper unit in a manifest extension; all five properties can be read
 * and set.
 */
using System;

namespace BELVADOR.Enum
{
    public class ManifestExtensionShipperUnit
    {
        /// <summary>
        /// Parameterless constructor, so strings start as null and numbers start at zero.
        /// </summary>
        public ManifestExtensionShipperUnit()
        {
        }

        public string AssetId { set; get; }
        public string MaterialType { set; get; }
        public decimal GrossShipperUnitWeight { set; get; }
        public string ShipperUnitTypeDescription { set; get; }
        public long ShipperQuantity { set; get; }
    }
}
