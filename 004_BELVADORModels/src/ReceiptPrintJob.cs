/*
 * Describes one receipt to print: the printer, copies and cutter choice, invoice and customer
 * details, amounts and GST, and the material lines with their refunds. Amount and GSTAmount are
 * doubles, so sums of them can pick up binary rounding before they are formatted.
 */
using BELVADOR.Models.Sqlite;
using SQLite;
using System.Collections.Generic;

namespace BELVADOR.Models
{
    public class ReceiptPrintJob
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }

        public string PrinterName { get; set; }
        public int Copies { get; set; }
        public string PaymentType { get; set; }
        public string InvoiceId { get; set; }
        public string InvoiceDate { get; set; }
        public string InvoiceTime { get; set; }
        public ContainerReturnPoint62 ContainerReturnPoint { get; set; }
        public string SchemeId { get; set; }
        public double Amount { get; set; }
        public string ReceiptMessage { get; set; }
        public string CutterOption { get; set; }
        public string CustomerType { get;  set; }
        public string CustomerName { get;  set; }
        public string CustomerABN { get;  set; }
        public bool ShowName { get; set; }
        public bool ShowGST { get; set; }
        public double GSTAmount { get;  set; }
        public string RecipientId { get;  set; }
        public string RecipientName { get;  set; }
        public string DocumentName { get; set; }

        /// <summary>
        /// The material lines reuse the screen model, so each line brings its quantity, unit refund
        /// and preformatted amount.
        /// </summary>
        public List<UITransactionMaterial> UITransactionMaterials { get; set; }


        /// <summary>
        /// The constructor fills the material list and the return point so a new job never has null
        /// there, and callers can add lines or set point fields at once.
        /// </summary>
        public ReceiptPrintJob() 
        {
            UITransactionMaterials = new List<UITransactionMaterial>();
            ContainerReturnPoint = new ContainerReturnPoint62();
        }
    }
}
