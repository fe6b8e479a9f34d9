/*
 * Page orientation for printing; Landscape is the default value, 0.
 */
namespace BELVADOR.Enum;

public enum PrintOrientation
{
    Landscape,
    Portrait
}
