namespace pelletro
{
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// Text-building helpers.
    /// </summary>
    internal static partial class kfdbl
    {
        /// <summary>
        /// Appends the number in the invariant culture.
        /// </summary>
        internal static StringBuilder llmjo(StringBuilder builder, int value)
        {
            return builder.Append(value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
