namespace pelletro
{
    using System;

    /// <summary>
    /// A channel that a binary transceiver (BinaryTransceiver) reads from.
    /// </summary>
    internal interface fbcvb
    {
    }

    /// <summary>
    /// A channel whose bytes are read with bgsld.
    /// </summary>
    internal interface tmpuy : fbcvb
    {
        /// <summary>
        /// Reads up to the segment's count of bytes into it and gives the number read.
        /// </summary>
        WorkTask<int> bgsld(ArraySegment<byte> p0);
    }
}
