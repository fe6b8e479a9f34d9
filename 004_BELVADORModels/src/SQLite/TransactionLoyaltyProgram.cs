namespace BELVADOR.Models.Sqlite
{
    /// <summary>
    /// Loyalty program recorded against a refund. TransactionId is the local numeric Id of the
    /// RefundTransaction, not its GUID TransactionId string, so a join must use
    /// RefundTransaction.Id.
    /// </summary>
    public class TransactionLoyaltyProgram
    {
        /// <summary>
        /// The local Id for the TransactionLoyaltyProgram
        /// </summary>
        [global::SQLite.PrimaryKey, global::SQLite.AutoIncrement]
        public long Id { get; set; }

        /// <summary>
        /// The Identifier of the program
        /// </summary>
        public string Identifier { get; set; }


        /// <summary>
        /// The Name Identifier of the program
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Local Id of the Refund Transaction
        /// </summary>
        public long TransactionId { get; set; }
    }
}
