/*
 * Encodes and decodes text one byte per char, copying each code value across and substituting '?'
 * for any value above maxAllowedByte, so output length always equals input length. The count
 * methods rely on that one-to-one mapping and return their count argument unchanged. WebName and
 * CodePage report the name and code page passed to the constructor, and AsciiCodePage holds the
 * standard ASCII code page number.
 */
using System;
using System.Text;

namespace pelletro {
    internal class SingleByteEncoding : Encoding {
        public const int AsciiCodePage = 20127;
        private readonly string name;
        private readonly string title;
        private readonly int codePage;
        private readonly int maxAllowedByte;

        public SingleByteEncoding(string name, string title, int codePage, int maxAllowedByte) {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            this.name = name;
            this.title = title;
            this.codePage = codePage;
            this.maxAllowedByte = maxAllowedByte;
        }

        public override string WebName {
            get { return name; }
        }

        public override int CodePage {
            get { return codePage; }
        }

        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex) {
            // The argument checks below run only when this call returns false; otherwise the copy
            // loop starts without them.
            if (!eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3264)) {
                if (chars == null) {
                    throw new ArgumentNullException("chars");
                }

                if (bytes == null) {
                    throw new ArgumentNullException("bytes");
                }

                if (charIndex < 0 || charIndex > chars.Length) {
                    throw ArgumentErrors.OutOfRange("charIndex", charIndex, "Invalid char index");
                }

                // A run may end exactly at chars.Length but not past it, and a zero count is
                // accepted.
                if (charCount < 0 || charIndex + charCount > chars.Length) {
                    throw ArgumentErrors.OutOfRange("charCount", charCount, "Invalid char count");
                }

                if (byteIndex < 0 || byteIndex > bytes.Length) {
                    throw ArgumentErrors.OutOfRange("byteIndex", byteIndex, "Invalid byte index");
                }

                // Each char yields exactly one byte, so charCount bytes must fit after byteIndex.
                if (byteIndex + charCount > bytes.Length) {
                    throw new ArgumentException("Could not fit all bytes into the buffer");
                }
            }

            for (int i = 0; i < charCount; i++) {
                int value = chars[charIndex + i];
                // With maxAllowedByte 127, 'é' (233) becomes '?' (63) while 'A' (65) stays. When
                // the limit is 255 or less, no value reaching the byte cast loses bits.
                if (value > maxAllowedByte) {
                    value = '?';
                }

                bytes[byteIndex + i] = (byte) value;
            }

            return charCount;
        }

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex) {
            if (!eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3268)) {
                if (bytes == null) {
                    throw new ArgumentNullException("bytes");
                }

                if (chars == null) {
                    throw new ArgumentNullException("chars");
                }

                if (byteIndex < 0 || byteIndex > bytes.Length) {
                    throw ArgumentErrors.OutOfRange("byteIndex", byteIndex, "Invalid byte index");
                }

                if (byteCount < 0 || byteIndex + byteCount > bytes.Length) {
                    throw ArgumentErrors.OutOfRange("byteCount", byteCount, "Invalid byte count");
                }

                if (charIndex < 0 || charIndex > chars.Length) {
                    throw ArgumentErrors.OutOfRange("charIndex", charIndex, "Invalid char index");
                }

                if (charIndex + byteCount > chars.Length) {
                    throw new ArgumentException("Could not fit all bytes into the buffer");
                }
            }

            for (int i = 0; i < byteCount; i++) {
                int value = bytes[byteIndex + i];
                // Decoding applies the same limit, so with 127 a byte 0x80 reads back as '?' and
                // such text does not round-trip.
                if (value > maxAllowedByte) {
                    value = '?';
                }

                chars[charIndex + i] = (char) value;
            }

            return byteCount;
        }

        /// <summary>
        /// One byte per char means the count is the answer; index is not used and nothing is
        /// validated.
        /// </summary>
        public override int GetByteCount(char[] chars, int index, int count) {
            return count;
        }

        public override int GetCharCount(byte[] bytes, int index, int count) {
            return count;
        }

        /// <summary>
        /// Also one-to-one, so no extra room is needed for any char.
        /// </summary>
        public override int GetMaxByteCount(int charCount) {
            return charCount;
        }

        public override int GetMaxCharCount(int byteCount) {
            return byteCount;
        }
    }
}
