/*
 * Member flag with yes/no aliases: Yes equals Member, and No equals NonMember.
 */
using System;

namespace BELVADOR.Enum
{
    public enum MemberOrNonMember
    {
        Member,
        NonMember,
        Yes = Member,
        No = NonMember
    }
}
