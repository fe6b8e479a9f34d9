/*
 * Holds extra agreement data for one invoice beside a receipt job: the agreement ID, types, fee,
 * override rate and total, plus flags for agreement, third party, discount and GST concession.
 */
using BELVADOR.Models.Sqlite;
using SQLite;

namespace BELVADOR.Models
{
    public class ReceiptPrintJobExtension
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }

        /// <summary>
        /// InvoiceId is a plain column, not a unique key, so more than one row can share an
        /// invoice.
        /// </summary>
        public string InvoiceId { get; set; }
        public string AgreementId { get; set; }
        public string TransactionType { get; set; }
        public string AgreementType { get; set; }
        public double AgreementFee { get; set; }
        public double OverrideRate { get; set; }
        public double OverideTotal { get; set; }
        public bool AgreementInPlace { get; set; }
        public bool ThirdParty { get; set; }
        public bool DiscountApplied { get; set; }
        public bool GSTConcession { get; set; }

    }   
}
