using BELVADOR.Setting;

namespace BELVADOR.Services
{
    /// <summary>
    /// Reports on the selected receipt printer after the operator asks for its status: an empty
    /// message when it can print, else what is wrong.
    /// </summary>
    public class PrinterStatusService
    {
        public Task<string> PrinterMessage()
        {
            return Task.Run(() =>
            {
                string printer = Settings.SelectedReceiptPrinter;
                if (string.IsNullOrEmpty(printer) || printer == "None" || printer == "None selected" || printer == "No Receipt Printer" || printer == "No receipt printer")
                {
                    return "No receipt printer is selected";
                }

                // These show the receipt on screen instead of printing it.
                if (printer == "Microsoft Print to PDF" || Settings.NonReceiptPrinter)
                {
                    return string.Empty;
                }

                if (!WindowsPrinterService.CheckPrinter(printer))
                {
                    ServiceLocator.Logger.Information("Receipt printer {Printer} is not available", printer);
                    return $"Receipt printer {printer} is not available";
                }

                return string.Empty;
            });
        }
    }
}
