using System.Text;
using BELVADOR.Models;
using BELVADOR.Setting;

namespace BELVADOR.Services
{
    /// <summary>
    /// Prints customer bag-drop labels on the label printer (Settings.SelectedLabelPrinter), one
    /// document per label.
    /// </summary>
    public static class LabelPrintService
    {
        /// <summary>
        /// Builds the label (name, member, location, date and the QR code value) and sends it to the
        /// job's printer, or the selected label printer, once for each copy. Nothing is printed when
        /// no label printer is selected.
        /// </summary>
        public static bool PrintLabel(LabelPrintJob job)
        {
            var printer = string.IsNullOrEmpty(job.PrinterName) ? Settings.SelectedLabelPrinter : job.PrinterName;
            if (string.IsNullOrEmpty(printer) || printer == "None selected")
            {
                ServiceLocator.Logger.Information("***** No label printer selected");
                return false;
            }

            var document = new StringBuilder();
            document.Append(job.Name).Append('\n');
            document.Append(job.MemberId).Append('\n');
            if (!string.IsNullOrEmpty(job.ToMemberId))
                document.Append("To: ").Append(job.ToMemberId).Append('\n');
            document.Append(job.LocationId).Append("  ").Append(job.LabelDate).Append('\n');
            document.Append("QR: ").Append(job.QRCodeValue).Append('\n');

            var printed = true;
            for (var copy = 0; copy < job.Copies; copy++)
                printed &= WindowsPrinterService.PrintDocument(document.ToString(), printer, "Label");

            ServiceLocator.Logger.Information("PrintLabel: {copies} label(s) to {printer}: {result}", job.Copies, printer, printed);
            return printed;
        }
    }
}
