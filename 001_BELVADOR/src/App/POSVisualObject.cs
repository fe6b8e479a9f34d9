using Microsoft.Maui.Controls;

namespace BELVADOR.App;

/// <summary>
/// Arbitrary object to represent POS
/// visuals in a tree structure.
/// </summary>
public class POSVisualObject
{
    public int Level { get; set; }

    public string? Parent { get; set; }

    public string? TypeId { get; set; }

    public string? StyleId { get; set; }

    public string? AutomationId { get; set; }

    public string? Text { get; set; }
}
