using System.Security.Cryptography;
using System.Text;

namespace BELVADOR.App.UI.Services;

/// <summary>
/// Hashes member e-mail addresses and mobile numbers the way they are looked up.
/// </summary>
public static class HashingService
{
    /// <summary>
    /// Lower-case hex SHA-256 of the UTF-8 text.
    /// </summary>
    public static string Sha256Hash(string text)
    {
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text ?? ""))).ToLowerInvariant();
    }
}
