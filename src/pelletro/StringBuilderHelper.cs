namespace pelletro
{
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// StringBuilder helpers.
    /// </summary>
    internal static partial class StringBuilderHelper
    {
        /// <summary>
        /// Appends text, or fallback when text is null.
        /// </summary>
        internal static StringBuilder AppendOrDefault(StringBuilder builder, string text, string fallback)
        {
            return builder.Append(text ?? fallback);
        }

        /// <summary>
        /// Appends the number in the invariant culture.
        /// </summary>
        internal static StringBuilder AppendInvariant(StringBuilder builder, int value)
        {
            return builder.Append(value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
