namespace BELVADOR.Models.Sqlite
{
    /// <summary>
    /// Quantity of one asset counted on one device. Synced is held as text rather than a bool, so
    /// readers must agree on its values; nothing here keeps DeviceName and AssetId pairs unique.
    /// </summary>
    public class ShippingUnitQuantity
    {
        /// <summary>
        /// The local Id for the ShippingUnitQuantity
        /// </summary>
        [global::SQLite.PrimaryKey, global::SQLite.AutoIncrement]
        public long Id { get; set; }

        /// <summary>
        /// DeviceName
        /// </summary>
        public string DeviceName { get; set; }


        /// <summary>
        /// AssetId,
        /// </summary>
        public string AssetId { get; set; }

        /// <summary>
        /// Synced
        /// </summary>
        public string Synced { get; set; }

        /// <summary>
        /// Quantity
        /// </summary>
        public long Quantity { get; set; }
    }
}
