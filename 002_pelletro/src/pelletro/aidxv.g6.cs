namespace pelletro
{
    using System;

    /// <summary>
    /// Byte-array helpers.
    /// </summary>
    internal static partial class aidxv
    {
        /// <summary>
        /// The unsigned 16-bit number in the two bytes at offset, most significant byte first.
        /// </summary>
        public static ushort aawkz(byte[] buffer, int offset)
        {
            return (ushort)((buffer[offset] << 8) | buffer[offset + 1]);
        }

        /// <summary>
        /// Writes the exclusive or of count bytes of a and b into destination.
        /// </summary>
        public static void qvcnu(byte[] a, int aOffset, byte[] b, int bOffset, byte[] destination, int destinationOffset, int count)
        {
            for (int i = 0; i < count; i++)
            {
                destination[destinationOffset + i] = (byte)(a[aOffset + i] ^ b[bOffset + i]);
            }
        }
    }
}
