namespace pelletro
{
    internal static partial class StringHelper
    {
        /// <summary>
        /// Formats with the invariant culture.
        /// </summary>
        public static string Format(string format, object[] args)
        {
            return chdaf.jbzar(format, args);
        }
    }
}
