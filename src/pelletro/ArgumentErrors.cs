namespace pelletro
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Builds the argument exceptions the library throws.
    /// </summary>
    internal static class ArgumentErrors
    {
        internal static ArgumentOutOfRangeException OutOfRange(string paramName, object actualValue, string message)
        {
            return new ArgumentOutOfRangeException(paramName, actualValue, message);
        }
    }

    /// <summary>
    /// Formats messages with the invariant culture.
    /// </summary>
    internal static partial class TextHelper
    {
        internal static string Format(string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }

    /// <summary>
    /// Hands diagnostic messages on to the runtime trace hook.
    /// </summary>
    internal static class zxcte
    {
        internal static void zpqiu(string message)
        {
            global::RuntimeSupport.RuntimeHooks.Trace(message);
        }
    }
}
