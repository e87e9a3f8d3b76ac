namespace pelletro
{
    using System.IO;
    using System.IO.Hashing;

    /// <summary>
    /// CRC-32 (the checksum of gzip and zip) of the data given since the last Reset, computed by
    /// System.IO.Hashing.
    /// </summary>
    internal sealed class Crc32Checksum
    {
        private readonly Crc32 crc = new Crc32();

        internal void Process(byte[] buffer, int offset, int count)
        {
            crc.Append(new System.ReadOnlySpan<byte>(buffer, offset, count));
        }

        /// <summary>
        /// Adds the rest of the stream, from its current position to its end.
        /// </summary>
        internal void ProcessStream(Stream stream)
        {
            byte[] buffer = new byte[65536];
            int read;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                Process(buffer, 0, read);
        }

        internal void Reset()
        {
            crc.Reset();
        }

        /// <summary>
        /// The CRC of the data added so far, from 0 to 0xFFFFFFFF.
        /// </summary>
        internal uint Value
        {
            get { return crc.GetCurrentHashAsUInt32(); }
        }
    }
}
