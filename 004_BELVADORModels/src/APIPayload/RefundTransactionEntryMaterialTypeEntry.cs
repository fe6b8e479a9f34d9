using SQLite;

namespace BELVADOR.Models.APIPayload
{
    /// <summary>
    /// One material line of a refund, keyed by the transaction's text id (RefundTransaction's
    /// TransactionId); backups written with the older TransactionMaterials name restore into it.
    /// </summary>
    public class RefundTransactionEntryMaterialTypeEntry
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public string TransactionId { get; set; }
        public string AssetId { get; set; }
        public long? MaterialTypeId { get; set; }
        public string MaterialTypeMaterialTypeId { get; set; }
        public long Quantity { get; set; }
        public decimal RefundAmount { get; set; }
        public decimal GstAmount { get; set; }
        public decimal TotalAmount { get; set; }
        public long? ShipperUnitId { get; set; }
    }
}
