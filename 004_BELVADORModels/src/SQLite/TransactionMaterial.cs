using System;


namespace BELVADOR.Models.Sqlite
{
    /// <summary>
    /// One material line of a refund. TransactionId is the local numeric RefundTransaction.Id. Both
    /// MaterialTypeId and MaterialTypeMaterialTypeId name the material type; either may be empty,
    /// so lookups should not assume both are set. With 43 items at $0.10, TotalAmount is $4.30;
    /// nothing here forces RefundAmount or GstAmount to match it, and ShipperUnitId is null when no
    /// unit is linked.
    /// </summary>
    public class TransactionMaterial
    {
        /// <summary>
        /// The local Id for the TransactionMaterial
        /// </summary>
        [global::SQLite.PrimaryKey, global::SQLite.AutoIncrement]
        public long Id { get; set; }

        /// <summary>
        /// Id of the important component that actually makes the
        /// model do something useful, this GUID designates the
        /// "Material Type"
        /// </summary>
        public string AssetId { get; set; }

        /// <summary>
        /// The amount of Gst on the transaction
        /// </summary>
        public decimal GstAmount { get; set; }

        /// <summary>
        /// Id of the important component that actually makes the
        /// model do something useful, this numeric Id designates the
        /// "Material Type"
        /// </summary>
        public long? MaterialTypeId { get; set; }

        /// <summary>
        /// Id of the important component that actually makes the
        /// model do something useful, this GUID designates the
        /// "Material Type"
        /// </summary>
        public string MaterialTypeMaterialTypeId { get; set; }

        /// <summary>
        /// Number of items in this TransactionMaterial
        /// [eg: 43  8oz plastic bottles]
        /// </summary>
        public long Quantity { get; set; }

        /// <summary>
        /// The total amount to be refunded for the
        /// TransactionMaterial
        /// </summary>
        public decimal RefundAmount { get; set; }


        /// <summary>
        /// Id of the associated ShipperUnit
        /// </summary>
        public long? ShipperUnitId { get; set; }

        /// <summary>
        /// Total amount for this TransactionMaterial
        /// [eg: @$0.10 * 43 = $4.30]
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// Foreign key to the RefundTransaction
        /// </summary>
        public long TransactionId { get; set; }
    }
}
