/*
 * Categories of lookup lists for receipt, printer, label and payment settings.
 */
namespace BELVADOR.Enum;

public enum LookupType
{
    ReceiptFormat,

    ReceiptOrientation,

    ReceiptPrinter,

    PrinterCutter,

    LabelPrinter,

    LabelOrientation,

    DefaultPaymentMethod
}
