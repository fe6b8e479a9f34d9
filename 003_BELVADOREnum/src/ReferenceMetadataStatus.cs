/*
 * Sync state of reference metadata, stored in SQLite by name.
 */
using SQLite;

namespace BELVADOR.Enum;

[StoreAsText]
[Serializable]
public enum ReferenceMetadataStatus
{
    WaitingToSync,
    Processing,
    CompletedSuccessfully,
    Error
}
