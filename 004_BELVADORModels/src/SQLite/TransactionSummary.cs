using System;

namespace BELVADOR.Models.Sqlite
{
    /// <summary>
    /// TransactionSummary model.
    /// Used for historical reporting on amounts paid out to CRP and Schemes over time
    /// </summary>
    [global::SQLite.Table("TransactionSummary")]
    public class TransactionSummary
    {
        /// <summary>
        /// The local Id for the TransactionSummary
        /// </summary>
        [global::SQLite.PrimaryKey, global::SQLite.AutoIncrement]
        public long Id { get; set; }

        /// <summary>
        /// Total CRP Payment
        /// </summary>
        public decimal CrpPaid { get; set; }

        /// <summary>
        /// Total Scheme payment
        /// </summary>
        public decimal SchemePaid { get; set; }

        /// <summary>
        /// The date this transaction occured
        /// </summary>
        public DateTime TransactionDate { get; set; }

    }
}
