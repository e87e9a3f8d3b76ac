namespace pelletro
{
    using System.IO;

    internal static partial class gwytt
    {
        /// <summary>
        /// Creates (or overwrites) a file for writing.
        /// </summary>
        internal static Stream iqpge(string path)
        {
            return jvxya(path, FileMode.Create, FileAccess.Write, FileShare.None);
        }
    }
}
