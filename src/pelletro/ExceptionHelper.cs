namespace pelletro
{
    using System;
    using System.Runtime.ExceptionServices;

    internal static class ExceptionHelper
    {
        public static ArgumentOutOfRangeException CreateArgumentOutOfRange(string paramName, object actualValue, string message)
        {
            return new ArgumentOutOfRangeException(paramName, actualValue, message);
        }

        /// <summary>
        /// Throws the exception again with the stack trace it already carries.
        /// </summary>
        public static void Rethrow(Exception exception)
        {
            ExceptionDispatchInfo.Capture(exception).Throw();
        }
    }
}
