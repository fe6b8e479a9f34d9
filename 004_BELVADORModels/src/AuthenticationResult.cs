/*
 * Pairs the employee record from a sign-in attempt with the status of that attempt.
 */
using System;

namespace BELVADOR.Models
{
    public class AuthenticationResult
    {
        public BELVADOR.Models.Sqlite.Employee Employee { get; set; }
        public BELVADOR.Enum.AuthenticationStatus Status { get; set; }
    }
}
