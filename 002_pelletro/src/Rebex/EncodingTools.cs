namespace Rebex
{
    using System.Text;

    /// <summary>
    /// The text encodings the library reads and writes protocol data with.
    /// </summary>
    internal static class EncodingTools
    {
        internal static Encoding ASCII
        {
            get { return Encoding.ASCII; }
        }

        /// <summary>
        /// ISO-8859-1: each byte is the character of the same code, so no byte is lost or
        /// replaced.
        /// </summary>
        internal static Encoding bgugh
        {
            get { return Encoding.GetEncoding(28591); }
        }
    }
}
