/*
 * Search modes; General is an alias that shares Charity's value, 1.
 */
namespace BELVADOR.Enum;

public enum MemberSearchMode
{
    Member,
    Charity,
    Mobile,
    Search,
    Causes,
    Anonymous,
    CommunityGroup,
    MobileNumber,
    General = Charity
}
