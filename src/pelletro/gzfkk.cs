namespace pelletro
{
    using System.Collections.Generic;

    /// <summary>
    /// Lookup tables of AlgorithmIdentifier, built on first use.
    /// </summary>
    internal static class gzfkk
    {
        internal static Dictionary<string, int> jhtco;
        internal static Dictionary<string, int> kpfvz;
        internal static Dictionary<string, int> vrndk;
        internal static Dictionary<string, int> xnjek;
        internal static Dictionary<string, int> zluzj;
    }
}
