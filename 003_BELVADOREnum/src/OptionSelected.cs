/*
 * Names the selectable menu options, from Dashboard to Collect, numbered in declared order.
 */
namespace BELVADOR.Enum;

public enum OptionSelected
{
    Dashboard,

    Counter,

    BagDrop,

    Bins,

    Manifest,

    Reports,

    Sync,

    Settings,

    Support,

    User,

    kioskmode,

    Users,
    Pos,
    Users1,
    Network,
    Receipts,
    Posdevices,
    Loyalty,
    About,
    Logging,
    BinsAndBays,
    Transactions,
    Collect,

    /// <summary>
    /// Alias of User with value 9; both names parse to the same value, and ToString may return
    /// either name.
    /// </summary>
    UserPanel = User
}
