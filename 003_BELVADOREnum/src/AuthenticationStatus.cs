/*
 * Outcome of an authentication attempt: bad credentials, insufficient role, or success.
 */
using System;

namespace BELVADOR.Enum
{
    public enum AuthenticationStatus
    {
        InvalidCredential,

        InsufficientRole,

        Authenticated
    }
}
