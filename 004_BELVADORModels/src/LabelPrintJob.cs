/*
 * Carries everything one label print needs: the target printer, orientation and copy count, plus
 * member, location, date, name and ID text, and the value to encode as a QR code.
 */
namespace BELVADOR.Models
{
    public class LabelPrintJob
    { 
       public string PrinterName { get; set; }
       /// <summary>
       /// All label text fields are strings, so dates and IDs arrive already formatted for
       /// printing.
       /// </summary>
       public string LabelOrientation { get; set; } 
       public int Copies { get; set; }
       public string PaymentType {  get; set; }
       public string MemberId { get; set; } 
       public string ToMemberId { get; set; }
       public string LocationId { get; set; }
       public string LabelDate { get; set; } 
       public string Name { get; set; } 
       public string BagDropLabelId { get; set; } 
       public string QRCodeValue { get; set; }          
    }
}
