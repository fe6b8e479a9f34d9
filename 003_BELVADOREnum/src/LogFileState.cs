/*
 * Log file states, saved to SQLite as text because of StoreAsText.
 */
using SQLite;

namespace BELVADOR.Enum;

[StoreAsText]
[Serializable]
public enum LogFileState
{
    InUse,
    Complete,
    Uploaded,
    Deleted
}
