namespace pelletro
{
    using System.Globalization;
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

        /// <summary>
        /// Appends the number in the invariant culture.
        /// </summary>
        internal static StringBuilder llmjo(StringBuilder builder, int value)
        {
            return builder.Append(value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
