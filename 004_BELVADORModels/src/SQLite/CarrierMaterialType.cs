/*
 * SQLite row pairing a carrier with a material type id and its name.
 */
using SQLite;

namespace BELVADOR.Models.Sqlite
{
    public class CarrierMaterialType
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        /// <summary>
        /// A string, unlike the long key of the same name in Carrier.
        /// </summary>
        public string CarrierId { get; set; }
        public long MaterialTypeId { get; set; }
        public string MaterialTypeName { get; set; }
    }
}
