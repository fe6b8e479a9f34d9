/*
 * Names four access requirements, numbered 0 to 3 in declared order.
 */
using System;

namespace BELVADOR.Enum
{
    public enum AccessRequirement
    {
        Administrator,
        Transaction,
        Either,
        Operator
    }
}
