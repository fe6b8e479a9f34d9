/*
 * Formats a refund receipt as fixed-width text and then either sends it to the configured receipt
 * printer or shows it in a web popup. PrintReceipt builds the text from the header, detail and
 * footer sections in that order. It may then rewrite the text as ZPL, appends a cut sequence
 * chosen by printer name and settles how many copies are printed. The detail and footer sections
 * share a running total. The finished text stays in a field so a popup-close handler can print a
 * later copy.
 */
using System.Text;
using System.Text.RegularExpressions;
using BELVADOR.Model.Models;
using BELVADOR.Setting;
using BELVADOR.Model.DTO;
using BELVADOR.Models;
using BELVADOR.Views.Popups;

namespace BELVADOR.Services;

public class ReceiptPrintService
{
    private readonly SchemeVocabularyDto _schemeVocabularyDto;
    /// <summary>
    /// Sum of the refund amounts of the printed item rows for the current job, reset and filled by
    /// GetDetailSection and read by GetFooterSection.
    /// </summary>
    private double Total;
    /// <summary>
    /// Final printable text of the current job, kept beyond PrintReceipt so Page_Disappearing can
    /// print it again.
    /// </summary>
    string document = string.Empty;

    public ReceiptPrintService(SchemeVocabularyDto schemeVocabularyDto)
    {
        _schemeVocabularyDto = schemeVocabularyDto;
    }

    /// <summary>
    /// Print receipt
    /// </summary>
    /// <param name="receiptPrintJob"></param>
    /// <returns></returns>
    public async Task PrintReceipt(ReceiptPrintJob receiptPrintJob, ReceiptPrintJobExtension receiptPrintJobExtension)
    {
        ServiceLocator.Logger.Information("Print Receipt started");

        // Three setting values end the job without printing: null, "None selected" and "No Receipt
        // Printer", each logged with its own message.
        if (Settings.SelectedReceiptPrinter == null)
        {
            ServiceLocator.Logger.Information("***** No printer selected - null");
            return;
        }

        if (Settings.SelectedReceiptPrinter == "None selected")
        {
            ServiceLocator.Logger.Information("***** No printer selected - None selected");
            return;
        }

        if (Settings.SelectedReceiptPrinter == "No Receipt Printer")
        {
            ServiceLocator.Logger.Information("***** No printer selected - No Receipt Printer");
            return;
        }

        document = string.Empty;

        // intro
        document = GetHeaderSection(receiptPrintJob, receiptPrintJobExtension);

        // main
        document += GetDetailSection(receiptPrintJob);

        // mthd
        document += GetFooterSection(receiptPrintJob, receiptPrintJobExtension);

        // A printer name containing "zpl" in any case gets ZPL instead of plain text. Each
        // newline-separated line becomes its own field between the ^XA and ^XZ commands, at x=1
        // and a y that grows by 25 per line, so the first line is at 0 and the third at 50.
        if (Settings.SelectedReceiptPrinter.ToLower().Contains("zpl"))
        {
            string[] lines = document.Split('\n');
            int linetop = 0;
            StringBuilder sb = new StringBuilder();
            sb.Append("^XA");

            foreach (string line in lines)
            {
                sb.Append("^FO1," + linetop.ToString());
                sb.Append("^ADN,12,7");
                sb.Append("^FD");
                sb.Append(line);
                sb.Append("^FS");

                linetop += 25;
            }

            sb.Append("^XZ");

            document = sb.ToString();
        }

        

        // Append the cutter command unless the receipt is cut manually
        if (receiptPrintJob.CutterOption != "Manual")
        {
            // This runs after any ZPL rewrite, so the cut sequence follows the whole receipt.
            document += GetCutterCommand(Settings.SelectedReceiptPrinter);
        }

        // For two copies on an Epson with automatic cutting, the whole text including its cut
        // sequence is doubled and Copies drops to 1. One print call then produces both receipts,
        // and the second-copy branch below is skipped.
        if ((receiptPrintJob.CutterOption != "Manual") && (receiptPrintJob.Copies == 2))
        {
            if (Settings.SelectedReceiptPrinter.ToLower(System.Globalization.CultureInfo.CurrentCulture).Split(' ')[0] == "epson")
            {
                document = document + document;
                receiptPrintJob.Copies = 1;
            }
        }

        // If the printer is a PDF printer we need set the copies to 1 to avoid printing multiple PDF files.
        if (Settings.SelectedReceiptPrinter.Contains("PDF"))
        {
            // The match is case-sensitive, so a name containing only lowercase "pdf" keeps its
            // copy count.
            receiptPrintJob.Copies = 1;
        }

        // Scheme payments under the Email Receipt format also get one copy; the payment type is
        // compared in any case but the format exactly.
        if ((Settings.DefaultReceiptFormat == "Email Receipt") && (receiptPrintJob.PaymentType.ToLower() == "Scheme".ToLower()))
        {
            receiptPrintJob.Copies = 1;
        }

        #region Print 
        // An empty printer name passes the checks above but is not printed here.
        if (!string.IsNullOrEmpty(Settings.SelectedReceiptPrinter))
        {
            // The built-in PDF printer and printers flagged as non-receipt get an on-screen
            // preview instead of a print. ShowPDF is not awaited, so this method goes on while the
            // popup is open.
            if ((Settings.SelectedReceiptPrinter == "Microsoft Print to PDF") || (Settings.NonReceiptPrinter))
            {
                this.ShowPDF(document);

            }
            else
            {

                WindowsPrinterService.PrintDocument(document, Settings.SelectedReceiptPrinter, "Refund");

                if (receiptPrintJob.Copies == 2)
                {
                    // With a manual cutter the second copy waits for the user: the popup asks them
                    // to tear off the first receipt, and Page_Disappearing prints again when it
                    // closes. ShowingPopup stays true until that handler resets it.
                    if (receiptPrintJob.CutterOption == "Manual")
                    {
                        Settings.ShowingPopup = true;
                        ConfirmationPopupView confirmationPopupView = new ConfirmationPopupView("", "Tear off 1st Receipt", "", "OK");
                        confirmationPopupView.Disappearing += Page_Disappearing;
                        await ServiceLocator.PopupService.Display(confirmationPopupView).ConfigureAwait(false);
                    }
                    else
                    {
                        //prevent double print 
                        System.Threading.Thread.Sleep(1000);
                        // The sleep holds the thread running this method for one second between
                        // the two print calls.
                        WindowsPrinterService.PrintDocument(document, Settings.SelectedReceiptPrinter, "Refund");
                    }
                }
            }
        }

        #endregion


        ServiceLocator.Logger.Information("PrintReceiptAsync completed");
    }

    /// <summary>
    /// Turns the plain-text receipt into HTML. Newlines become &lt;br&gt; and spaces become
    /// non-breaking entities, so padded columns keep their width, and Courier New, a fixed-width
    /// font, keeps them aligned. Any exception is logged and not passed on.
    /// </summary>
    private async void ShowPDF(string document)
    {
        try
        {
            document = document.Replace("\n", "<br>");

            // Change the Space to "&nbsp"
            document = document.Replace(" ", "&nbsp");

            document = "<p style=\"font-family:'Courier New'\">" + document + "</p>";

            WebPopupView webPopupView = new WebPopupView(document);
            await ServiceLocator.PopupService.Display(webPopupView).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex,"ShowPDF failed");
        }

    }

    /// <summary>
    /// Runs when the tear-off popup closes. It clears ShowingPopup, detaches itself so the same
    /// popup cannot start another print, and prints the text held in the document field.
    /// </summary>
    private void Page_Disappearing(object? sender, EventArgs e)
    {
        Settings.ShowingPopup =  false;
        ((ConfirmationPopupView)sender!).Disappearing -= Page_Disappearing;
        WindowsPrinterService.PrintDocument(document, Settings.SelectedReceiptPrinter, "Refund");
    }

    /// <summary>
    /// Get the head section of the print.
    /// </summary>
    /// <returns></returns>
    private string GetHeaderSection(ReceiptPrintJob receiptPrintJob, ReceiptPrintJobExtension receiptPrintJobExtension)
    {
        // Lines are written with angle-bracket placeholders that are all filled at the end by
        // StringBuilder.Replace. A placeholder whose line was never added, such as <CAUSEID>
        // without a recipient, matches nothing.
        StringBuilder sb = new StringBuilder();

        // 3 blank lines
        sb.Append("\n\n\n");
        // The heading text and receipt title are appended with no separator, so any break between
        // them must come from the values themselves; <DocumentName> then ends the title line.
        sb.Append(StaticSettingsFactory.GetInstance().Settings.ReceiptHeadingText);

        // Receipt #
        sb.Append(ReceiptUtil.GetReceiptTitle(_schemeVocabularyDto, receiptPrintJobExtension.TransactionType));
        // Add document Name
        sb.Append("<DocumentName>\n");

        // Blank  line 
        sb.Append("\n");

        // Blank line
        sb.Append("\n");

        // Show ABN?
        if (receiptPrintJob.ShowGST)
        {
            sb.Append("From: <CustomerName>\n");
            sb.Append("ABN: <ABN>\n");
            sb.Append("\n");
        }

        sb.Append("To: <CRPName>\n");
        sb.Append("<Address1>\n");
        sb.Append("<Address2>\n");
        sb.Append("<Address3>\n");
        sb.Append("Phone : <Phone>\n");
        sb.Append("ABN: <ABNNumber>\n");
        sb.Append("\n");

        sb.Append("POS ID:       <POSID>\n");
        sb.Append("Invoice ID:   <INVOICEID>\n");
        sb.Append("User ID:      <USERID>\n");

        if (!string.IsNullOrEmpty(receiptPrintJob.SchemeId))
        {
            // The label is the member ID setting with every dot removed.
            sb.Append(Settings.MemberIdText.Replace(".", "") + ":    <SCHEMEID>\n");
        }

        if (receiptPrintJobExtension.TransactionType == "CLICK_AND_COLLECT")
        {
            sb.Append("Agreement ID  <AGREEMENTID>\n");
        }

        sb.Append("Payment type: <PaymentType>\n");

        // Bank donation activity
        if (!string.IsNullOrEmpty(receiptPrintJob.RecipientId))
        {
            sb.Append("Cause ID:     <CAUSEID>\n");
            sb.Append("Cause name:   <CAUSENAME>\n");
        }

        sb.Append("Date:         <Date>\n");
        sb.Append("Time:         <Time>\n");
        sb.Append("\n");

        sb.Append("Refund amount\n");
        sb.Append("Item                     Qty  Unit  Amount $\n");
        sb.Append("                             Price Incl. GST\n");

        sb.Replace("<CAUSEID>", receiptPrintJob.RecipientId);
        sb.Replace("<CAUSENAME>", receiptPrintJob.RecipientName);
        sb.Replace("<CustomerName>", receiptPrintJob.CustomerName);
        sb.Replace("<ABN>", receiptPrintJob.CustomerABN);
        sb.Replace("<CRPName>", receiptPrintJob.ContainerReturnPoint.name);
        sb.Replace("<Address1>", receiptPrintJob.ContainerReturnPoint.addressLine1);
        sb.Replace("<Address2>", receiptPrintJob.ContainerReturnPoint.suburb);
        sb.Replace("<Address3>", receiptPrintJob.ContainerReturnPoint.stateName + ", " + receiptPrintJob.ContainerReturnPoint.postCode);
        sb.Replace("<Phone>", receiptPrintJob.ContainerReturnPoint.phoneNumber);
        sb.Replace("<ABNNumber>", receiptPrintJob.ContainerReturnPoint.abn);
        sb.Replace("<POSID>", Settings.POSName);
        
        // A payment type of "scheme" in any case prints as Electronic, and others print as given.
        // The invoice ID is upper-cased with the current culture.
        sb.Replace("<PaymentType>",  receiptPrintJob.PaymentType.ToLower() == "scheme" ? "Electronic" : receiptPrintJob.PaymentType);
        sb.Replace("<INVOICEID>", receiptPrintJob.InvoiceId.ToUpper(System.Globalization.CultureInfo.CurrentCulture));
        sb.Replace("<SCHEMEID>", receiptPrintJob.SchemeId);
        sb.Replace("<USERID>", Settings.CurrentEmployeeName);
        sb.Replace("<Date>", receiptPrintJob.InvoiceDate);
        sb.Replace("<Time>", receiptPrintJob.InvoiceTime);
        sb.Replace("<DocumentName>", receiptPrintJob.DocumentName);
        sb.Replace("<AGREEMENTID>", receiptPrintJobExtension.AgreementId);

        return sb.ToString();
    }

    /// <summary>
    /// Get footer - Method of payment. Total. Footer bottom statement.
    /// </summary>
    /// <param name="receiptPrintJob"></param>
    /// <returns></returns>
    private string GetFooterSection(ReceiptPrintJob receiptPrintJob, ReceiptPrintJobExtension receiptPrintJobExtension)
    {
        StringBuilder sb = new StringBuilder();

        sb.Append("\n");

        // Each amount is right-aligned in the 8-character width of "<Amount>". For example,
        // 1234.50 gets one leading space, and a 9-character value such as 123456.78 is cut to
        // 123456.7.
        string Buffer = "                 TOTAL (incl. GST)  <Amount>\n";
        Buffer = Buffer.Replace("<Amount>", this.GetLeadingsSpaces("<Amount>", Total.ToString("0.00"), 2));
        sb.Append(Buffer);

        if (receiptPrintJob.ShowGST)
        {
            Buffer = "                               GST  <Amount>\n";
            Buffer = Buffer.Replace("<Amount>", this.GetLeadingsSpaces("<Amount>", receiptPrintJob.GSTAmount.ToString("0.00"), 2));
            sb.Append(Buffer);
        }

        if(receiptPrintJobExtension.TransactionType == "CLICK_AND_COLLECT")
        {
            // Click-and-collect receipts either list the fee and net total, or for third parties
            // only say that a fee applied.
            if (!receiptPrintJobExtension.ThirdParty)
            {
                Buffer = "                       Service Fee  <Amount>\n";
                if (receiptPrintJobExtension.DiscountApplied)
                {
                    // Only the label changes when a discount applied, and the printed fee is
                    // AgreementFee either way.
                    Buffer = "            Discounted Service Fee  <Amount>\n";
                }
                Buffer = Buffer.Replace("<Amount>", this.GetLeadingsSpaces("<Amount>", receiptPrintJobExtension.AgreementFee.ToString("0.00"), 2));
                sb.Append(Buffer);

                Buffer = "             Net Total (incl. GST)  <Amount>\n";
                // Net total is the item total minus the fee, for example 20.00 - 2.50 = 17.50.
                var netTotal = (Total - receiptPrintJobExtension.AgreementFee);
                Buffer = Buffer.Replace("<Amount>", this.GetLeadingsSpaces("<Amount>", netTotal.ToString("0.00"), 2));
                sb.Append(Buffer);

            }
            else 
            {
                // This notice has no trailing newline; the breaks appended next end its line.
                sb.Append("\n\n");
                sb.Append("          A Service Fee has been applied");
            }
        }

        sb.Append("\n\n");

        // If the receipt message is too long. split the string and insert a new line.
        SplitReceiptMessage(sb, Settings.ReceiptMessage);

        if (Settings.ReceiptFooterText != string.Empty)
        {
            // '|' separates footer lines, and each part prints on its own line with one blank line
            // after the block. An empty setting adds nothing.
            var lines = Settings.ReceiptFooterText.Split('|');
            foreach (var line in lines)
            {
                sb.Append(line);
                sb.Append("\n");
            }

            sb.Append("\n");
        }

        // A QR code is added only when the payment type is exactly "Cash". Its payload is the
        // upper-cased invoice ID after encryption, written out as raw printer commands by
        // PrintQRCode.
        if (Settings.PrintReceiptQRCode && (receiptPrintJob.PaymentType == "Cash"))
        {
            StringBuilder str = new StringBuilder();
            str.Append(receiptPrintJob.InvoiceId.ToUpper(System.Globalization.CultureInfo.CurrentCulture));

            string encrpirtedStr = global::POS.Encryptation.Encryptation.Encrypt(str.ToString(), "<ENCRYPTION_KEY>");
            sb.Append(PrintQRCode(encrpirtedStr));
            string originalstr = global::POS.Encryptation.Encryptation.Decrypt(encrpirtedStr, "");
        }
        sb.Append("\n\n\n\n");

        return sb.ToString();
    }

    private string GetDetailSection(ReceiptPrintJob receiptPrintJob)
    {
        var sb = new StringBuilder();

        // Total is rebuilt from zero on each call, so GetFooterSection must run after this method
        // for the same job.
        Total = 0;

        foreach (var item in receiptPrintJob.UITransactionMaterials)
        {
            // Items with zero quantity are left off the receipt and out of Total.
            if (item.Quantity != 0.0)
            {
                // Each placeholder's length is its column width. The description gets 23
                // characters, left-aligned, and quantity 5, unit amount 6 and amount 10
                // characters, right-aligned; for example, quantity 3 becomes four spaces then "3".
                // Longer values are cut to the width.
                string buffer = "<ItemDescription------><Qty><UNIT><--Amount>\n";

                buffer = buffer.Replace("<ItemDescription------>", this.GetLeadingsSpaces("<ItemDescription------>", item.MaterialTypeDescription, 1));
                buffer = buffer.Replace("<Qty>", this.GetLeadingsSpaces("<Qty>", item.Quantity.ToString(), 2));
                buffer = buffer.Replace("<UNIT>", this.GetLeadingsSpaces("<UNIT>", item.UnitRefundAmount.ToString("0.00"), 2));
                buffer = buffer.Replace("<--Amount>", this.GetLeadingsSpaces("<--Amount>", item.RefundAmount.ToString("0.00"), 2));

                sb.Append(buffer);

                Total += item.RefundAmount;
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Always ends with two newlines, and a blank or whitespace-only message adds only those.
    /// </summary>
    private void SplitReceiptMessage(StringBuilder sb, string receiptMessage)
    {
        var maxlen = 45;

        if (receiptMessage.Trim() == string.Empty)
        {
            sb.Append("\n\n");
            return;
        }

        // Does the string contain line returns?
        if (receiptMessage.Contains("\r") || receiptMessage.Contains("\n"))
        {
            // A message with its own line breaks is kept as written, but each CR becomes LF, so a
            // CRLF pair gives two breaks.
            sb.Append(receiptMessage.Replace("\r", "\n"));
            sb.Append("\n\n");
            return;
        }

        string buffer = string.Empty;
        // Runs of two or more whitespace characters collapse to one space before splitting, so
        // double spaces make no empty words.
        var words = System.Text.RegularExpressions.Regex.Replace(receiptMessage.Trim(), @"\s{2,}", " ").Split(' ');
        foreach (var word in words)
        {
            // Each buffered word carries a trailing space. A line is flushed when buffer plus the
            // next word reaches 45; for example, a 40-character buffer and a 5-letter word make
            // 45, so that word starts the next line.
            if ((buffer + word).Length >= maxlen)
            {
                sb.Append(buffer + "\n");
                buffer = word + " ";
            }
            else
                buffer += word + " ";
        }

        if (buffer != "")
            sb.Append(buffer + "\n");

        sb.Append("\n\n");

    }

    // str1 has higher priority which defined the length size;
    // mode= 1: str2  left Alignment
    // mode= 2: str2  right Alignment

    private string GetLeadingsSpaces(string str1, string str2, int mode)
    {
        // Returns str2 padded with spaces to exactly str1's length, cut from the right when
        // longer. For example, "<UNIT>" (6) with "0.10" in mode 2 gives two spaces then "0.10".
        // Any other mode returns only the padding.
        var buffer = new StringBuilder();

        int size = str1.Length;
        int rsize = str2.Length;
        int diff = size - rsize;

        if (rsize > size)
        {
            str2 = str2.Substring(0, size);
            rsize = size;
            diff = size - rsize;
        }

        if (mode == 1)
        {
            buffer.Append(str2);
        }

        if (diff > 0)
        {
            for (int i = 0; i < diff; i++)
            {
                buffer.Append(" ");
            }
        }

        if (mode == 2)
        {
            buffer.Append(str2);
        }

        return buffer.ToString();
    }

    /// <summary>
    /// Get the cutter command.
    /// </summary>
    /// <param name="receiptPrinter"></param>
    /// <returns></returns>
    private string GetCutterCommand(string receiptPrinter)
    {
        // The sequence depends on the lower-cased first space-separated word of the printer name:
        // star gets its own, and epson and every other name get the same one.
        string printerType = receiptPrinter.ToLower(System.Globalization.CultureInfo.CurrentCulture).Split(' ')[0];
        switch (printerType)
        {
            case "star":
                return "\u001Bd\u0002";
            case "epson":
                return Convert.ToString((char)0x1B) + "@" + Convert.ToString((char)0x1D) + "V\x01";
            default:
                return Convert.ToString((char)0x1B) + "@" + Convert.ToString((char)0x1D) + "V\x01";
        }
    }

    private string PrintQRCode(string qrcodedata)
    {
        // Builds raw printer commands as a string: a reset, centring, the QR command blocks with
        // the data inside, then left alignment. ISO-8859-1 maps each byte 0-255 to the char with
        // the same code, so the byte arrays pass through the string unchanged.
        String Buffer = String.Empty;

        String ESC = Convert.ToString((char)0x1B);
        String GS = Convert.ToString((char)0x1D);
        String CENTER = ESC + "a" + (char)0x1;
        String LEFT = ESC + "a" + (char)0x0;
        Encoding enc = System.Text.Encoding.GetEncoding("iso-8859-1");
        // The data block's length field is the data length plus 3, split into low and high bytes.
        // For example, 40 characters give 43 and 0, and 300 characters give 47 and 1.
        var verl = qrcodedata.Length + 3;
        byte pl = (byte)(verl % 256);
        byte ph = (byte)(verl / 256);

        Buffer += ESC + "@";//clear all commands
        Buffer += CENTER;

        Buffer += enc.GetString(new byte[] { 0x1D, 0x28, 0x6B, 0x04, 0x00, 0x31, 0x41, 0x32, 0x00 });
        Buffer += enc.GetString(new byte[] { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x43, 0x08 });
        Buffer += enc.GetString(new byte[] { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x45, 0x30 });
        Buffer += enc.GetString(new byte[] { 0x1D, 0x28, 0x6B, pl, ph, 0x31, 0x50, 0x30 });
        Buffer += qrcodedata;
        Buffer += enc.GetString(new byte[] { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x51, 0x30 });

        Buffer += LEFT;

        return Buffer;
    }
}
