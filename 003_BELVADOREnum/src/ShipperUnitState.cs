using SQLite;

namespace BELVADOR.Enum;

/// <summary>
/// Stored as text; the last two members sit alongside the bin states, after Deleted.
/// </summary>
[StoreAsText]
[Serializable]
public enum ShipperUnitState
{
    Ready,
    Active,
    Full,
    Closed,
    Shipped,
    Deleted,

    QuantityUpdate,

    StatusUpdate,

    Created,
    Removed,
    Manifested,
    Replaced,
    Redeemed,
    Pickup
}
