/*
 * Result of a job run, stored in SQLite by name because of StoreAsText.
 */
using System.ComponentModel;
using SQLite;

namespace BELVADOR.Enum;

[StoreAsText]
[Serializable]
public enum JobStatus
{
    Successful,
    TriggeredTooEarly,
    Failed,

    /// <summary>
    /// Still declared with value 3, but hidden from editor completion, and any use raises an
    /// obsolete warning.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("Status used to represent jobs registered but never ran for the first time. Now TriggeredTooEarly is used instead as it has the same effect")]
    NotRun
}
