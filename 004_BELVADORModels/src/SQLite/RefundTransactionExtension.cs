namespace BELVADOR.Models.Sqlite
{
    /// <summary>
    /// RefundTransactionExtension model.
    /// Used for extra information for a refund transaction.
    /// Used for reporting on additional items.
    /// </summary>
    [global::SQLite.Table("RefundTransactionExtension")]
    public class RefundTransactionExtension
    {
        /// <summary>
        /// The local Id for the RefundTransactionExtension
        /// </summary>
        [global::SQLite.PrimaryKey, global::SQLite.AutoIncrement]
        public long Id { get; set; }

        /// <summary>
        /// TransactionId
        /// </summary>
        public string TransactionId { get; set; }

        /// <summary>
        /// AgreementId
        /// </summary>
        public string AgreementId { get; set; }

        /// <summary>
        /// TransactionType - Refund / CCC Export 
        /// </summary>
        public string TransactionType { get; set; }

        /// <summary>
        /// Agreement type
        /// </summary>
        public string AgreementType { get; set; }

        /// <summary>
        /// Agreement Fee
        /// </summary>
        public double AgreementFee { get; set; }

        /// <summary>
        /// Agreement in place
        /// </summary>
        public bool AgreementInPlace { get; set; }

        /// <summary>
        /// Work with third party?
        /// </summary>
        public bool ThirdParty { get; set; }

        /// <summary>
        /// True if customer used discount
        /// </summary>
        public bool DiscountApplied { get; set; }

        /// <summary>
        /// True GST Concession Applied
        /// </summary>
        public bool GSTConcession { get; set; }
    }
}
