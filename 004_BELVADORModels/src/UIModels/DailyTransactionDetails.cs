/*
 * Holds one transaction row for a day's list: the time as text, refund and GST amounts, scheme,
 * payment type, name, IDs for the transaction, its original and its agreement, and CRP and status.
 */
namespace BELVADOR.Models.UIModels
{
    public class DailyTransactionDetails
    {
        public string TransactionDateTime { get; set; }
        public double RefundAmount { get; set; }
        public double GSTAmount { get; set; }
        public string SchemeId { get; set; }
        public string PaymentType { get; set; }
        public string Name { get; set; }
        public string OriginalTransactionId { get; set; }
        public string Crp { get; set; }
        public string TransactionId { get; set; }
        public string TransactionStatus { get; set; }
        public string AgreementId { get; set; }
    }
}
