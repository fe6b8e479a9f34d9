namespace BELVADOR.Enum;

/// <summary>
/// The period the manifest list shows.
/// </summary>
public enum ManifestPeriod
{
    All,
    Today,
    Yesterday,
    ThisWeek
}
