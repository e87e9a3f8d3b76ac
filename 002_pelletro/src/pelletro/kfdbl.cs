namespace pelletro
{
    using System.Text;

    /// <summary>
    /// StringBuilder helpers.
    /// </summary>
    internal static partial class kfdbl
    {
        /// <summary>
        /// Appends text, or fallback when text is null.
        /// </summary>
        internal static StringBuilder uscok(StringBuilder builder, string text, string fallback)
        {
            return builder.Append(text ?? fallback);
        }
    }
}
