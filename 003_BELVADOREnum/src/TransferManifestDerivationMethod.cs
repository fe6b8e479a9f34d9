/*
 * How a transfer manifest is derived: by supplier id or by address.
 */
namespace BELVADOR.Enum;

public enum TransferManifestDerivationMethod
{
    SupplierId,
    Address
}
