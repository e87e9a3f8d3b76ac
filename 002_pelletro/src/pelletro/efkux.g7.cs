namespace pelletro
{
    using Rebex.IO;

    internal static partial class efkux
    {
        /// <summary>
        /// Throws when the value is not one of the declared checksum algorithms.
        /// </summary>
        internal static void qyymo(ChecksumAlgorithm algorithm, string argName)
        {
            if (!algorithm.IsDefined())
                throw lyfsi.pqxkm(argName, algorithm, "Unsupported checksum algorithm.");
        }
    }
}
