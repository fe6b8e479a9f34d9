using System;

namespace BELVADOR.Models.Sqlite
{
    /// <summary>
    /// RefundTransaction model.
    /// </summary>
    [global::SQLite.Table("RefundTransaction")]
    public class RefundTransaction
    {
        /// <summary>
        /// The local Id for the RefundTransaction
        /// </summary>
        [global::SQLite.PrimaryKey, global::SQLite.AutoIncrement]
        public long Id { get; set; }

        /// <summary>
        /// The Bag Drop Label Id AKA Bag Name
        /// </summary>
        public string BagDropLabelId { get; set; }

        /// <summary>
        /// Anything we want to comment on
        /// </summary>
        public string BagIssue { get; set; }

        /// <summary>
        /// Id of the Employee
        /// </summary>
        public string CreatedEmployeeEmployeeId { get; set; }

        /// <summary>
        /// Id of the Employee
        /// </summary>
        public long? CreatedEmployeeId { get; set; }

        /// <summary>
        /// CreatedOn - Date/Time that this item was created on
        /// </summary>
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// ABN of the customer
        /// </summary>
        public string CustomerAbn { get; set; }

        /// <summary>
        /// Whether the customer declaration was given
        /// </summary>
        public bool CustomerDeclaration { get; set; }

        /// <summary>
        /// Id of the customer
        /// </summary>
        public long CustomerId { get; set; }

        /// <summary>
        /// Displayed on printout, required.
        /// </summary>
        public string Customername { get; set; }

        /// <summary>
        /// crp of the transaction
        /// </summary>
        public string crp { get; set; }

        /// <summary>
        /// GST amount on whole transaction
        /// </summary>
        public decimal GstAmount { get; set; }

        /// <summary>
        /// Global Id of the invoice
        /// </summary>
        public string InvoiceId { get; set; }

        /// <summary>
        /// Where did the 'money sale'... happen
        /// </summary>
        public decimal Latitude { get; set; }

        /// <summary>
        /// Where did the 'money sale'... happen
        /// </summary>
        public decimal Longitude { get; set; }

        // Global Id of the payment
        public string PayId { get; set; }

        /// <summary>
        /// How they paid for the goods
        /// </summary>
        public string PaymentMethod { get; set; }

        /// <summary>
        /// How they recieved the payment
        /// </summary>
        public string RefundPaymentType { get; set; }

        /// <summary>
        /// Global Id of the scheme
        /// </summary>
        public string SchemeId { get; set; }

        /// <summary>
        /// State - How did the Payment Sale End
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// No rule ties TotalCost or TotalPrice to the material rows; whatever writes them must
        /// keep them consistent.
        /// </summary>
        public decimal TotalCost { get; set; }

        public decimal TotalPrice { get; set; }

        /// <summary>
        /// Transaction.TransactionId - (GUID) used to reference the transaction
        /// </summary>
        public string TransactionId { get; set; }

        /// <summary>
        /// UploadedOn - When the transaction was uploaded to the server
        /// </summary>
        public DateTime? UploadedOn { get; set; }

        /// <summary>
        /// Verification Id, This is the ID that is exported as a string.
        /// Can be null.
        /// </summary>
        public string VerificationId { get; set; }

        /// <summary>
        /// Verification Name.. This is the Name that was scanned, or barcode string maybe
        /// </summary>
        public string VerificationName { get; set; }

        /// <summary>
        /// Verification Type, Signature, ABN.. etc
        /// </summary>
        public string VerificationType { get; set; }

        /// <summary>
        /// Stored as free text, like the other string fields; nothing here checks its format.
        /// </summary>
        public string SchemeEntry { get; set; }
    }
}
