// Stands in for the operating system's document printing (the print dialog the Windows build hands
// a shown document to): each document is written to a file under <data folder>/printer/<printer>/,
// the folder the printer stand-in and the host's printer tray use.
using BELVADOR.Models.Interfaces;
using BELVADOR.Setting;

namespace BELVADOR.Services;

/// <summary>
/// Prints a document (HTML or a file's content) to the selected document printer.
/// </summary>
public class DocumentPrintService : IPrintService
{
    public void Print(string document)
    {
        File.WriteAllText(NextFile("document.html"), document ?? string.Empty);
    }

    public void Print(Stream inputStream, string fileName)
    {
        using var file = File.Create(NextFile(Path.GetFileName(fileName)));
        inputStream.CopyTo(file);
    }

    private static string NextFile(string name)
    {
        var printer = string.IsNullOrEmpty(Settings.SelectedDocumentPrinter) ? "Document printer" : Settings.SelectedDocumentPrinter;
        var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "printer", printer);
        Directory.CreateDirectory(folder);
        var path = Path.Combine(folder, $"{DateTime.Now:yyyyMMddHHmmssfff}_{name}");
        ServiceLocator.Logger.Information("Printing " + path);
        return path;
    }
}
