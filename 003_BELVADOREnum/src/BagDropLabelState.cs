/*
 * Bag-drop label states that SQLite stores by name rather than by number, because of StoreAsText.
 */
using SQLite;

namespace BELVADOR.Enum;

[StoreAsText]
[Serializable]
public enum BagDropLabelState
{
    Printed,
    Uploaded,
    New
}
