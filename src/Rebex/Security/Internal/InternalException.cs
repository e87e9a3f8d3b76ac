/*
 * Exception type visible only inside its assembly; each constructor forwards its message and inner
 * exception unchanged to Exception.
 */
using System;
namespace Rebex.Security.Internal
{
    internal class InternalException : Exception
    {
        public InternalException()
        {
        }

        public InternalException(string message) : base(message)
        {
        }

        public InternalException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
