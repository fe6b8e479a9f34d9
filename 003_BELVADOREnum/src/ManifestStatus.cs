/*
 * Manifest states stored in SQLite by name: shipped, uploaded or cancelled.
 */
using SQLite;

namespace BELVADOR.Enum;

[StoreAsText]
[Serializable]
public enum ManifestStatus
{
    Shipped,
    Uploaded,
    Cancelled
}
