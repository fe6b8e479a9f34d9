namespace BELVADOR.App;

/// <summary>
/// Reads files shipped with the app (MAUI assets).
/// </summary>
public static class FileSystemUtilities
{
    public static async Task<string> ReadMauiAssetAsStringAsync(string fileName)
    {
        await using var stream = await FileSystem.OpenAppPackageFileAsync(fileName);
        using var reader = new StreamReader(stream);
        return await reader.ReadToEndAsync();
    }
}
