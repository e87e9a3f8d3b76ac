/*
 * Converts big numbers held as little-endian 32-bit word arrays to and from bytes and hex text.
 * Bytes are read four per word, least significant first, and a short last group fills only the low
 * bytes of the final word. ReadUnsigned first drops high zero bytes, and ReadSigned reads two's
 * complement into a magnitude plus a separate sign. ParseHex splits text into 8-digit chunks from
 * its end, and the GetUInt*AtBit helpers pull bit-aligned values out of 64-bit word arrays.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace pelletro
{
    static class WordArrayConversion
    {
        /// <summary>
        /// Zero-length result shared by every input that has no significant bytes.
        /// </summary>
        private static readonly uint[] EmptyWords;

        static WordArrayConversion()
        {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            EmptyWords = new uint[0];
        }

        public static void WriteWordsToSegment(uint[] words, int offset, ArrayView<byte> target)
        {
            if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3448))
            {
                int remainder = target.Count % 4;
                if (remainder > 0)
                {
                    throw new NotSupportedException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(128680));
                }
                // The target takes Count/4 words, and all of them must exist in words from offset
                // onward.
                if (target.Count / 4 > words.Length - offset)
                {
                    throw new ArgumentOutOfRangeException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26850), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(128754));
                }
                for (int index = 0; index < target.Count / 4; index++)
                {
                    ByteArrayHelper.WriteUInt32LittleEndian(target.Array, target.Offset + index * 4, words[offset + index]);
                }
            }
        }

        public static uint[] ParseHex(string text, int? minimumLength = default)
        {
            bool prefixed = text.StartsWith(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(128804));
            // The word count is the digit count rounded up to eighths, so 10 digits give (10+7)/8
            // = 2 words; minimumLength only pads with extra zero words above them.
            int count = (text.Length + 7 - (prefixed ? 2 : 0)) / 8;
            int length = Math.Max(minimumLength.GetValueOrDefault(), count);
            uint[] words = new uint[length];
            ParseHexInto(text, words);
            return words;
        }

        public static void ParseHexInto(string text, uint[] words)
        {
            if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3452))
            {
                if (words == null)
                {
                    throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27078));
                }
                if (text == null)
                {
                    throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26850));
                }
                bool prefixed = text.StartsWith(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(128804));
                int count = (text.Length + 7 - (prefixed ? 2 : 0)) / 8;
                // Only words that receive chunks are written; words above them keep what they
                // held, and empty text after the prefix writes nothing.
                if (words.Length < count)
                {
                    throw new ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(128812) + count + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(128914));
                }
                int index = 0;
                // Chunks arrive least significant first, so for 1234567890 words[0] gets
                // 0x34567890 and words[1] gets 0x12; uint.Parse throws FormatException on a
                // non-hex chunk.
                foreach (string chunk in SplitFromEnd(text, 8, prefixed ? 2 : 0))
                {
                    uint value = uint.Parse(chunk, NumberStyles.HexNumber);
                    words[index++] = value;
                }
            }
        }

        /// <summary>
        /// Yields size-character chunks walking back from the end, then the shorter piece left
        /// between start and the last full chunk; characters before start are never included.
        /// </summary>
        private static IEnumerable<string> SplitFromEnd(string text, int size, int start)
        {
            int position;
            for (position = text.Length - size; position >= start; position -= size)
            {
                yield return text.Substring(position, size);
            }
            int rest = (text.Length - start) % size;
            if (rest > 0)
            {
                yield return text.Substring(start, rest);
            }
        }

        /// <summary>
        /// Reads 32 bits starting at bitIndex; when the offset inside the 64-bit word is below 32,
        /// the value lies wholly in that word.
        /// </summary>
        public static uint GetUInt32AtBit(ulong[] words, int bitIndex)
        {
            ulong word = 0ul;
            int shift = 0;
            if (!eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3456))
            {
                int index = bitIndex / 64;
                word = words[index];
                shift = bitIndex % 64;
                if (shift >= 32)
                {
                    ulong next = index + 1 < words.Length ? words[index + 1] : 0ul;
                    // C# masks ulong shift counts to 6 bits, so shifting by bitIndex and 64 -
                    // bitIndex acts as shift and 64 - shift; past the last word the upper bits
                    // read as zero.
                    return (uint)(word >> bitIndex | next << 64 - bitIndex);
                }
            }
            return (uint)(word >> shift);
        }

        public static ulong GetUInt64AtBit(ulong[] words, int bitIndex)
        {
            int index = 0;
            ulong word = 0ul;
            int shift = 0;
            if (!eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3460))
            {
                index = bitIndex / 64;
                word = words[index];
                shift = bitIndex % 64;
                // Shift 0 must return early: a ulong shift by 64 is masked to 0, so next would be
                // ORed in unshifted.
                if (shift == 0)
                {
                    return word;
                }
            }
            ulong next = index + 1 >= words.Length ? 0ul : words[index + 1];
            return word >> shift | next << 64 - shift;
        }

        public static uint[] ReadWords(byte[] bytes, int offset, int length)
        {
            uint[] words = new uint[(length + 3) / 4];
            ReadWordsInto(bytes, offset, length, words);
            return words;
        }

        public static void ReadWordsInto(byte[] bytes, int offset, int length, uint[] words)
        {
            int fullWords = length / 4;
            int index;
            for (index = 0; index < fullWords; index++)
            {
                words[index] = ByteArrayHelper.ReadUInt32LittleEndian(bytes, offset + index * 4);
            }
            int rest = length % 4;
            if (rest > 0)
            {
                // The last 1 to 3 bytes fill the low bytes of one more word, so words needs
                // (length + 3) / 4 entries.
                words[index] = ByteArrayHelper.ReadLittleEndian(bytes, offset + fullWords * 4, rest);
            }
        }

        public static uint[] ReadUnsigned(byte[] bytes, int offset, int length)
        {
            int trimmed = length;
            // Bytes are little-endian, so trailing zeros are high-order and can go; an all-zero or
            // empty range gives the shared empty array.
            while (trimmed > 0 && bytes[offset + trimmed - 1] == 0)
            {
                trimmed--;
            }
            if (trimmed == 0)
            {
                return EmptyWords;
            }
            return ReadWords(bytes, offset, trimmed);
        }

        public static uint[] ReadSigned(byte[] bytes, int offset, int length, out int sign)
        {
            uint[] words = null;
            sign = 0;
            if (!eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3464))
            {
                if (length == 0)
                {
                    return EmptyWords;
                }
                int last = offset + length - 1;
                byte top = bytes[last];
                // Bit 7 of the highest byte is the sign; a non-negative value, zero included, gets
                // sign 1 and is read unsigned.
                bool negative = (top & 128) > 0;
                if (!negative)
                {
                    sign = 1;
                    return ReadUnsigned(bytes, offset, length);
                }
                sign = -1;
                words = ReadWords(bytes, offset, length);
                // Negation is invert then add one, and Not also sets the unused high bytes of the
                // last word: for the single byte 0xFF the word 0xFF becomes 0xFFFFFF00, masks to
                // 0, and adding 1 gives magnitude 1 with sign -1.
                WordArrayBitwise.Not(words);
            }
            // Keeps the low ((length - 1) % 4 + 1) * 8 bits: 8 for one byte, all 32 when length is
            // a multiple of four.
            uint mask = (uint)((1L << ((length - 1) % 4 + 1) * 8) - 1L);
            words[words.Length - 1] &= mask;
            uint carry;
            WordArrayAddition.AddWord(words, 1u, out carry);
            if (carry == 0u)
            {
                return words;
            }
            uint[] extended = new uint[words.Length + 1];
            Array.Copy(words, extended, words.Length);
            extended[words.Length] = carry;
            return extended;
        }

        public static void WriteWords(uint[] words, byte[] bytes, int offset, int length)
        {
            if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3468))
            {
                // length must be whole words; bytes past the supplied words are zero-filled and
                // words past length are not written, so 2 words into 16 bytes fill 8 and clear 8.
                int rest = length % 4;
                if (rest != 0)
                {
                    throw new ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(128940));
                }
                int limit = Math.Min(length, words.Length * 4);
                for (int index = 0; index < limit; index += 4)
                {
                    ByteArrayHelper.WriteUInt32LittleEndian(bytes, offset + index, words[index / 4]);
                }
                if (limit < length)
                {
                    Array.Clear(bytes, offset + limit, length - limit);
                }
            }
        }
    }
}
