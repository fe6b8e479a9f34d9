// Stands in for Append.Blazor.Printing (IPrintingService, PrintingService). The app only registers
// the service (MauiProgram); it prints through its own printer service, so no member is called.
namespace Append.Blazor.Printing;

/// <summary>Prints from a Blazor view.</summary>
public interface IPrintingService
{
}

/// <summary>The printing service the app registers.</summary>
public class PrintingService : IPrintingService
{
}
