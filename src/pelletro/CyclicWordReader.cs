/*
 * Reads big-endian 32-bit words from a non-empty byte array that is treated as repeating
 * endlessly.
 */
using System;

namespace pelletro {
    internal struct CyclicWordReader {
        private readonly byte[] bytes;

        public CyclicWordReader(byte[] array) {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            if (array == null) {
                throw new ArgumentNullException("array");
            }

            if (array.Length == 0) {
                throw new ArgumentException("Array must not be empty");
            }

            bytes = array;
        }

        /// <summary>
        /// Word index i starts at byte i*4, and each byte position is taken modulo the length. With
        /// 6 bytes, index 1 reads bytes 4, 5, 0, 1, the first being most significant.
        /// </summary>
        public uint this[int index] {
            get {
                int offset = index * 4;
                int length = bytes.Length;
                return (uint) bytes[offset % length] << 24
                       | (uint) bytes[(offset + 1) % length] << 16
                       | (uint) bytes[(offset + 2) % length] << 8
                       | bytes[(offset + 3) % length];
            }
        }
    }
}
