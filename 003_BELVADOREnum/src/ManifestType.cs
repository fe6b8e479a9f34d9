/*
 * Tells an ordinary manifest apart from a transfer manifest; Manifest is 0.
 */
namespace BELVADOR.Enum;

public enum ManifestType  
{
    Manifest,
    Transfer
}
