namespace pelletro
{
    internal static partial class chdaf
    {
        /// <summary>
        /// Index of the last of the separators in the path, or -1 when it has none.
        /// </summary>
        internal static int nniqu(string path, char[] separators)
        {
            return path.LastIndexOfAny(separators);
        }
    }
}
