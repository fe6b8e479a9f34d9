/*
 * Whether someone is a member or not; Member is 0, NonMember 1.
 */
using System;

namespace BELVADOR.Enum
{
    public enum MemberNonMember
    {
        Member,

        NonMember
    }
}
