/*
 * Names the kiosk screens; LastPanel has value 7 and comes before NonMember, CharitySearch and
 * Scanning.
 */
namespace BELVADOR.Enum;

public enum KioskPanel
{
    MemberNonMember,

    SchemeIdEntry,

    CustomerSelection,

    CharitySelection,

    ConfirmIdentity,

    ConfirmPaymentType,

    SelectNumberOfLabels,

    LastPanel,

    NonMember,

    CharitySearch,

    Scanning,
}
