using System;

namespace BELVADOR.Model.Exceptions
{
    /// <summary>
    /// The device could not log in to the scheme's server before a request.
    /// </summary>
    public class UserUnauthorisedException : Exception
    {
        public UserUnauthorisedException(string message) : base(message)
        {
        }
    }
}
