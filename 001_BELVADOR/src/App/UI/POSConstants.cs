namespace BELVADOR.App.UI;

/// <summary>
/// Constants shared by the setting services (none are read yet).
/// </summary>
public static class POSConstants
{
}
