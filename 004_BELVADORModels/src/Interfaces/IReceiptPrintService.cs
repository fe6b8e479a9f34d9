/*
 * Lists printers; checking a printer or printing a document returns a bool.
 */
using System.Collections.Generic;

namespace BELVADOR.Models.Interfaces;

public interface IReceiptPrintService
{
    List<Printer> GetPrinters();
    bool CheckPrinter(string name);
    bool PrintDocument(string document, string printerName, string documentType);
}
