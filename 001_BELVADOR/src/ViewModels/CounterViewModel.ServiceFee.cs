using System.Globalization;
using BELVADOR.Enum;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Views.Popups;

namespace BELVADOR.ViewModels;

public partial class CounterViewModel : BaseViewModel
{
    /// <summary>
    /// Works out the service fee charged on this transaction from the agreement in place:
    /// a per-container agreement charges the rate shown (or the agreement's rate) for every valid
    /// container, a flat (TOTAL) agreement charges the fee shown. With no agreement nothing is
    /// charged. The result is AgreementFeeTotal, which the receipt and the transaction carry.
    /// </summary>
    public void CalculatePOSServiceFee()
    {
        try
        {
            if (string.IsNullOrEmpty(AgreementID))
            {
                AgreementFeeTotal = 0;
                return;
            }

            if (AgreementType == "PER_CONTAINER")
            {
                double rate = string.IsNullOrEmpty(PerContainer) ? AgreementFee : double.Parse(PerContainer, CultureInfo.InvariantCulture);
                AgreementFeeTotal = double.Parse(CalculateServiceFee(rate), CultureInfo.InvariantCulture);
            }
            else
            {
                AgreementFeeTotal = string.IsNullOrEmpty(ServiceFee) ? 0 : double.Parse(ServiceFee, CultureInfo.InvariantCulture);
            }
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "CalculatePOSServiceFee");
            throw;
        }
    }

    /// <summary>
    /// Formats a date for the receipt with the en-AU month names, without the trailing full stop
    /// some platforms add to abbreviated months (e.g. "05-Mar-2024").
    /// </summary>
    private static string FormatDate(DateTime inDate, string fmt = "dd-MMM-yyyy")
    {
        var en = new CultureInfo("en-AU").DateTimeFormat;
        var custom = (DateTimeFormatInfo)en.Clone();
        custom.AbbreviatedMonthNames = en.AbbreviatedMonthNames.Select(m => m.TrimEnd('.')).ToArray();
        return inDate.ToString(fmt, custom);
    }

    /// <summary>
    /// Status of the selected receipt printer as "colour|printer name": grey when no receipt printer
    /// is chosen, the main colour when the print spooler has the printer, else the error colour.
    /// </summary>
    private Task<string> GetReceiptPrinterStatus()
    {
        return Task.Run(() =>
        {
            string printer = Settings.SelectedReceiptPrinter;
            if (string.IsNullOrEmpty(printer) || printer == "None" || printer == "None selected" || printer == "No Receipt Printer" || printer == "No receipt printer")
            {
                return "DarkGray|None";
            }

            // The PDF printer and non-receipt printers show the receipt on screen, so they are always available.
            bool available = printer == "Microsoft Print to PDF" || Settings.NonReceiptPrinter || WindowsPrinterService.CheckPrinter(printer);
            return (available ? Settings.ApplicationMainColor : Settings.ApplicationErrorColor) + "|" + printer;
        });
    }

    /// <summary>
    /// Shows a message to the operator in a confirmation popup.
    /// </summary>
    private async Task ShowMessage(string message)
    {
        try
        {
            Settings.ShowingPopup = true;
            ConfirmationPopupView popup = new ConfirmationPopupView("", message, "", "OK");
            await ServiceLocator.PopupService.Display(popup);
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "ShowMessage");
        }
        finally
        {
            Settings.ShowingPopup = false;
        }
    }

    /// <summary>
    /// Handles the messages the counter subscribes to (bins activated, replaced, edited or synced;
    /// a counter, bag drop or collect panel selected; reference or transaction sync progress;
    /// return points downloaded): the return points, the rows' active bins and the statuses are
    /// read again, and the view is asked to redraw.
    /// </summary>
    private void OnMessageReceived()
    {
        try
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                SetCRPs();
                // Material types that arrived after the screen was built are loaded now; rows
                // already on screen keep their quantities.
                if (UITransactionMaterials.Count == 0)
                {
                    UITransactionMaterials = GetMaterials(_selectedBay);
                }
                UpdateMaterialTypeEnabled(_selectedBay, "message");
                UpdateStatuses("message");
                OnRefreshRequested();
            });
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "OnMessageReceived");
        }
    }
}
