/*
 * Transaction lifecycle states, saved in SQLite as their names.
 */
using SQLite;

namespace BELVADOR.Enum;

[StoreAsText]
[Serializable]
public enum TransactionState
{
    Incomplete,
    Cancelled,
    Receipted,
    Uploaded
}
