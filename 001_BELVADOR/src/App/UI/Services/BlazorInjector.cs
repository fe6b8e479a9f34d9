namespace BELVADOR.App.UI.Services;

/// <summary>
/// Hands the HTML of a document to the Blazor page that shows and prints it.
/// </summary>
public class BlazorInjector
{
    public string HTMLString { get; set; }
}
