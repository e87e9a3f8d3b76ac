/*
 * Bitwise operations applied in place to little-endian word arrays: Not inverts every word, and
 * And treats words missing from a shorter mask as zero, so it clears them.
 */
using System;

namespace pelletro
{
    static class WordArrayBitwise
    {
        public static void Not(uint[] words)
        {
            for (int index = 0; index < words.Length; index++)
            {
                words[index] = ~words[index];
            }
        }

        public static void And(uint[] words, uint[] mask)
        {
            if (words.Length > mask.Length)
            {
                Array.Clear(words, mask.Length, words.Length - mask.Length);
            }
            for (int index = 0; index < Math.Min(words.Length, mask.Length); index++)
            {
                words[index] &= mask[index];
            }
        }
    }
}
