// Stands in for the app's Windows print-spooler service (WindowsPrinterService, Windows-only: it hands raw
// documents to the installed printers). Here each printer is a folder under the data folder: a document printed
// to "<printer name>" is written to <data folder>/printer/<printer name>/<timestamp>.txt (.html for HTML),
// where the host shows it and tests read it. Same calls as the app's IReceiptPrintService shape.
using System.Text;

namespace BELVADOR.Services;

/// <summary>The print spooler stand-in: printers are folders, documents are files.</summary>
public static class WindowsPrinterService
{
    static readonly object Gate = new();

    /// <summary>The folder that holds the printers' folders.</summary>
    public static string PrinterFolder => Path.Combine(BELVADOR.Stubs.PlatformServices.DataFolder
        ?? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "printer");

    /// <summary>True when a document can be spooled to the named printer.</summary>
    public static bool CheckPrinter(string name)
    {
        if (string.IsNullOrWhiteSpace(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) return false;
        try
        {
            Directory.CreateDirectory(Path.Combine(PrinterFolder, name));
            return true;
        }
        catch (IOException) { return false; }
        catch (UnauthorizedAccessException) { return false; }
    }

    /// <summary>Spools one document to the printer; false when the printer cannot take it.</summary>
    public static bool PrintDocument(string document, string printerName, string documentType)
    {
        if (!CheckPrinter(printerName)) return false;
        lock (Gate)
        {
            var folder = Path.Combine(PrinterFolder, printerName);
            var extension = (document ?? "").TrimStart().StartsWith('<') ? ".html" : ".txt";
            var stamp = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff");
            var path = Path.Combine(folder, stamp + extension);
            for (var n = 2; File.Exists(path); n++) path = Path.Combine(folder, $"{stamp}-{n}{extension}");
            File.WriteAllText(path, document ?? "", Encoding.UTF8);
        }
        return true;
    }
}
