using System;

namespace BELVADOR.Model.Exceptions
{
    /// <summary>
    /// The scheme's server answered a request with something other than success; the server's body is kept in
    /// ResponseBody.
    /// </summary>
    public class BadApiRequestException : Exception
    {
        public string ResponseBody { get; }

        public BadApiRequestException(string message, string responseBody) : base(message)
        {
            ResponseBody = responseBody;
        }
    }
}
