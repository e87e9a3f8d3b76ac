namespace pelletro
{
    using System;

    /// <summary>
    /// Byte array helpers.
    /// </summary>
    internal static partial class ByteArrayHelper
    {
        /// <summary>
        /// Writes value at offset as four little-endian bytes.
        /// </summary>
        public static void WriteUInt32LittleEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)value;
            buffer[offset + 1] = (byte)(value >> 8);
            buffer[offset + 2] = (byte)(value >> 16);
            buffer[offset + 3] = (byte)(value >> 24);
        }

        /// <summary>
        /// Reads four little-endian bytes at offset.
        /// </summary>
        public static uint ReadUInt32LittleEndian(byte[] buffer, int offset)
        {
            return ReadLittleEndian(buffer, offset, 4);
        }

        /// <summary>
        /// Reads count (1 to 4) little-endian bytes at offset.
        /// </summary>
        public static uint ReadLittleEndian(byte[] buffer, int offset, int count)
        {
            uint value = 0;
            for (int i = count - 1; i >= 0; i--)
                value = (value << 8) | buffer[offset + i];
            return value;
        }

        /// <summary>
        /// Returns first followed by second.
        /// </summary>
        public static byte[] Concat(byte[] first, byte[] second)
        {
            byte[] result = new byte[first.Length + second.Length];
            Buffer.BlockCopy(first, 0, result, 0, first.Length);
            Buffer.BlockCopy(second, 0, result, first.Length, second.Length);
            return result;
        }

        /// <summary>
        /// True when both views hold the same bytes. Every byte is compared, so the time taken does
        /// not tell where a tag differs.
        /// </summary>
        public static bool ConstantTimeEquals(ArrayView<byte> left, ArrayView<byte> right)
        {
            if (left.Count != right.Count)
                return false;
            int difference = 0;
            for (int i = 0; i < left.Count; i++)
            {
                difference |= left[i] ^ right[i];
            }
            return difference == 0;
        }

        /// <summary>
        /// Writes value big-endian into the four bytes at offset.
        /// </summary>
        public static void WriteInt32BigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        /// <summary>
        /// A copy of the array, or null for null.
        /// </summary>
        public static byte[] CloneArray(byte[] data)
        {
            return data == null ? null : (byte[])data.Clone();
        }

        /// <summary>
        /// True when both arrays are null or hold the same bytes.
        /// </summary>
        public static bool AreEqual(byte[] left, byte[] right)
        {
            if (left == null || right == null)
                return left == right;
            if (left.Length != right.Length)
                return false;
            for (int i = 0; i < left.Length; i++)
            {
                if (left[i] != right[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The unsigned 16-bit number in the two bytes at offset, most significant byte first.
        /// </summary>
        public static ushort ReadUInt16BigEndian(byte[] buffer, int offset)
        {
            return (ushort)((buffer[offset] << 8) | buffer[offset + 1]);
        }

        /// <summary>
        /// Writes the exclusive or of count bytes of a and b into destination.
        /// </summary>
        public static void Xor(byte[] a, int aOffset, byte[] b, int bOffset, byte[] destination, int destinationOffset, int count)
        {
            for (int i = 0; i < count; i++)
            {
                destination[destinationOffset + i] = (byte)(a[aOffset + i] ^ b[bOffset + i]);
            }
        }
    }
}
