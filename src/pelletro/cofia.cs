namespace pelletro
{
    /// <summary>
    /// How AlgorithmProvider handles an algorithm: by its built-in providers or by a special handler.
    /// </summary>
    internal enum cofia
    {
        /// <summary>Built-in providers.</summary>
        fdnuh = 0,
        /// <summary>A special handler (HMAC, UMAC, zlib or a custom one).</summary>
        ifshm = 1,
    }
}
