using System;

namespace BELVADOR.Model.Exceptions
{
    public class InternetConnectivityException : Exception
    {

        /// <summary>
        /// Takes the cause first, then passes message and cause to Exception, setting
        /// InnerException.
        /// </summary>
        public InternetConnectivityException(Exception exception, string message) : base(message, exception)
        {

        }

    }
}
