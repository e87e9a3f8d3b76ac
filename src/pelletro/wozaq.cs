namespace pelletro
{
    /// <summary>
    /// Which providers AlgorithmProvider.GetKeyFactoryForMode consults.
    /// </summary>
    internal enum wozaq
    {
        /// <summary>All of them, custom handlers first.</summary>
        naqnt = 0,
        /// <summary>The RSA and DSA providers only.</summary>
        kcjru = 1,
    }
}
