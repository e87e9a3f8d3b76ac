namespace pelletro
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Builds the argument exceptions the library throws.
    /// </summary>
    internal static class lyfsi
    {
        internal static ArgumentOutOfRangeException pqxkm(string paramName, object actualValue, string message)
        {
            return new ArgumentOutOfRangeException(paramName, actualValue, message);
        }
    }

    /// <summary>
    /// Formats messages with the invariant culture.
    /// </summary>
    internal static partial class chdaf
    {
        internal static string jbzar(string format, params object[] args)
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
