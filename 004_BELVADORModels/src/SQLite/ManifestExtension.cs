using SQLite;

namespace BELVADOR.Models.Sqlite
{
    /// <summary>
    /// Stores the ManifestedShipperUnits of a manifest as an object notation.
    /// </summary>
    public class ManifestExtension
    {
        /// <summary>
        /// Serialized unit data, as the summary says; the string ManifestId holds the key.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public string ManifestId { get; set; }
        public string ShipperUnitData { get; set; }
    }
}
