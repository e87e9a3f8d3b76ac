/*
 * Adds into little-endian arrays of 32-bit words in place, word 0 lowest: AddWord adds one word
 * and reports the carry out of the top, and Add adds an array into a target at least as long,
 * dropping any final carry.
 */
namespace pelletro
{
    static class WordArrayAddition
    {
        public static void AddWord(uint[] words, uint value, out uint overflow)
        {
            // The loop stops once carry is zero: {0xFFFFFFFF, 5} plus 1 gives {0, 6} with overflow
            // 0.
            ulong carry = value;
            for (int index = 0; index < words.Length && carry > 0ul; index++)
            {
                carry += words[index];
                words[index] = (uint)carry;
                carry >>= 32;
            }
            overflow = (uint)carry;
        }

        public static void Add(uint[] target, uint[] addend)
        {
            if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3476))
            {
                ulong carry = 0ul;
                for (int index = 0; index < addend.Length; index++)
                {
                    carry += (ulong)target[index] + (ulong)addend[index];
                    target[index] = (uint)(4294967295ul & carry);
                    carry >>= 32;
                }
                if (carry <= 0ul)
                {
                    return;
                }
                // The remaining carry ripples into the target words above the addend.
                for (int index = addend.Length; index < target.Length && carry > 0ul; index++)
                {
                    carry += target[index];
                    target[index] = (uint)carry;
                    carry >>= 32;
                }
            }
        }
    }
}
