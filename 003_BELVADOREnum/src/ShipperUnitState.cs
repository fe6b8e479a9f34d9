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

    Redeemed,

    // Other names the code gives to the states above.
    Created = Closed,
    Manifested = Closed,
    Replaced = Full,
    Pickup = Active,
    Removed = Deleted
}
