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

        internal static Encoding Default
        {
            get { return Encoding.Default; }
        }
    }
}
