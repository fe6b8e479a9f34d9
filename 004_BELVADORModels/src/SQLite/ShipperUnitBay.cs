namespace BELVADOR.Models.Sqlite
{
    /// <summary>
    /// Links a ShipperUnit to a bay; ShipperUnitId holds the local Id of the owning ShipperUnit.
    /// </summary>
    public class ShipperUnitBay
    {

        /// <summary>
        /// SQLite-net builds rows through a parameterless constructor, so this one must stay.
        /// </summary>
        public ShipperUnitBay() { }

        /// <summary>
        /// The local Id for the ShipperUnitBay
        /// </summary>
        [global::SQLite.PrimaryKey, global::SQLite.AutoIncrement]
        public long Id { get; set; }


        /// <summary>
        /// The Bay Id
        /// </summary>
        public long BayId { get; set; }


        /// <summary>
        /// Foreign key of the associated ShipperUnit
        /// </summary>
        public long ShipperUnitId { get; set; }

        /// <summary>
        /// Selected Bay
        /// </summary>
        public long BaySelected { get; set; }

    }
}
