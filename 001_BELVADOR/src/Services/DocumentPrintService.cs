using BELVADOR.Models.Interfaces;
using BELVADOR.Setting;

namespace BELVADOR.Services;

/// <summary>
/// Prints a shown document (a web popup's HTML) to the selected document printer through the
/// print spooler.
/// </summary>
public class DocumentPrintService : IPrintService
{
    private static string Printer => string.IsNullOrEmpty(Settings.SelectedDocumentPrinter) ? "Document printer" : Settings.SelectedDocumentPrinter;

    public void Print(string document)
    {
        ServiceLocator.Logger.Information("Printing a document to " + Printer);
        WindowsPrinterService.PrintDocument(document, Printer, "Document");
    }

    public void Print(Stream inputStream, string fileName)
    {
        using var reader = new StreamReader(inputStream);
        Print(reader.ReadToEnd());
    }
}
