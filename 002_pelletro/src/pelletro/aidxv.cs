namespace pelletro
{
    using System;

    /// <summary>
    /// Byte array helpers.
    /// </summary>
    internal static partial class aidxv
    {
        /// <summary>
        /// Writes value at offset as four little-endian bytes.
        /// </summary>
        public static void twlzd(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)value;
            buffer[offset + 1] = (byte)(value >> 8);
            buffer[offset + 2] = (byte)(value >> 16);
            buffer[offset + 3] = (byte)(value >> 24);
        }

        /// <summary>
        /// Reads four little-endian bytes at offset.
        /// </summary>
        public static uint udsft(byte[] buffer, int offset)
        {
            return aovxn(buffer, offset, 4);
        }

        /// <summary>
        /// Reads count (1 to 4) little-endian bytes at offset.
        /// </summary>
        public static uint aovxn(byte[] buffer, int offset, int count)
        {
            uint value = 0;
            for (int i = count - 1; i >= 0; i--)
                value = (value << 8) | buffer[offset + i];
            return value;
        }

        /// <summary>
        /// Returns first followed by second.
        /// </summary>
        public static byte[] tpcvr(byte[] first, byte[] second)
        {
            byte[] result = new byte[first.Length + second.Length];
            Buffer.BlockCopy(first, 0, result, 0, first.Length);
            Buffer.BlockCopy(second, 0, result, first.Length, second.Length);
            return result;
        }
    }
}
