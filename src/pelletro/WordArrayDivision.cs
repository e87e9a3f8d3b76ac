/*
 * Long division of little-endian 32-bit word arrays in place: the dividend is overwritten with the
 * remainder and its length updated, and quotient words go into a caller-supplied array.
 * DivideInPlace handles the trivial cases, sends one-word divisors to DivideBySingleWord and
 * longer ones to DivideByWords. DivideByWords estimates each quotient word from the top divisor
 * words, then corrects it by multiply-subtract and add-back.
 */
using System;

namespace pelletro
{
    static class WordArrayDivision
    {
        public static void DivideInPlace(uint[] dividend, ref int dividendLength, uint[] divisor, int divisorLength, uint[] quotient, out int quotientLength)
        {
            if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3480))
            {
                quotientLength = 0;
            }
            else
            {
                if (divisorLength == 0)
                {
                    throw new DivideByZeroException();
                }
                if (dividendLength == 0)
                {
                    quotientLength = 0;
                    return;
                }
                // A dividend shorter than the divisor stays whole as the remainder, with an empty
                // quotient.
                if (dividendLength < divisorLength)
                {
                    quotientLength = 0;
                    return;
                }
                if (divisorLength == 1)
                {
                    DivideBySingleWord(dividend, ref dividendLength, divisor[0], quotient, out quotientLength);
                    return;
                }
                DivideByWords(dividend, ref dividendLength, divisor, divisorLength, quotient, out quotientLength);
            }
        }

        private static void DivideBySingleWord(uint[] dividend, ref int length, uint divisor, uint[] quotient, out int quotientLength)
        {
            if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3484))
            {
                quotientLength = 0;
            }
            else
            {
                if (length == 1)
                {
                    uint value = dividend[0];
                    uint result = value / divisor;
                    quotient[0] = result;
                    quotientLength = 1;
                    uint remainder = value - result * divisor;
                    dividend[0] = remainder;
                    if (remainder == 0u)
                    {
                        length = 0;
                    }
                    return;
                }
                quotientLength = 0;
                for (int position = length; position > 0; position--)
                {
                    // dividend[position] holds the remainder from the step above, so each part is
                    // that remainder followed by the next word, and the new remainder fits back
                    // into the lower word. For {5, 1} divided by 2: part 1 gives digit 0, then
                    // 2^32 + 5 gives 2^31 + 2, remainder 1.
                    ulong part = Combine(position == length ? 0u : dividend[position], dividend[position - 1]);
                    ulong digit = part / divisor;
                    // Zero digits are never written, so those quotient words keep their old
                    // contents; quotientLength is the highest position given a non-zero digit.
                    if (digit > 0ul)
                    {
                        ulong product = digit * divisor;
                        dividend[position - 1] -= (uint)product;
                        if (quotient != null)
                        {
                            quotient[position - 1] = (uint)digit;
                            if (quotientLength == 0)
                            {
                                quotientLength = position;
                            }
                        }
                    }
                }
                // Only dividend[0] holds the remainder; higher words may keep stale parts outside
                // the new length.
                length = dividend[0] != 0u ? 1 : 0;
            }
        }

        private static void DivideByWords(uint[] dividend, ref int dividendLength, uint[] divisor, int divisorLength, uint[] quotient, out int quotientLength)
        {
            if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3488))
            {
                // If the dividend's top words are not below the divisor, the quotient has one
                // extra word and the first step reads a zero word above the dividend.
                int comparison = CompareTop(dividend, dividendLength - 1, divisor, divisorLength - 1);
                int topFits = comparison >= 0 ? 1 : 0;
                quotientLength = dividendLength - divisorLength + topFits;
                uint divisorHigh = divisor[divisorLength - 1];
                uint divisorNext = divisor[divisorLength - 2];
                int highestBit = fbzjw.djjqb(divisorHigh);
                // The top divisor words and the dividend words are shifted left by this same
                // amount, so each estimate comes from equally scaled values; shift 0 has its own
                // branch because a 32-bit shift by 32 is masked to 0.
                int shift = 31 - highestBit;
                uint normalizedHigh, normalizedNext;
                if (shift == 0)
                {
                    normalizedHigh = divisorHigh;
                    normalizedNext = divisorNext;
                }
                else
                {
                    normalizedHigh = divisorHigh << shift | divisorNext >> 32 - shift;
                    normalizedNext = divisorNext << shift | (divisorLength >= 3 ? divisor[divisorLength - 3] >> 32 - shift : 0u);
                }
                int top = topFits != 0 ? dividendLength : dividendLength - 1;
                int position = quotientLength - 1;
                int current = top;
                while (position >= 0)
                {
                    // Words at or above dividendLength, or below index 0, read as zero.
                    uint high = current >= dividendLength ? 0u : dividend[current];
                    uint middle = dividend[current - 1];
                    uint low = current - 2 >= 0 ? dividend[current - 2] : 0u;
                    ulong highWide = high;
                    ulong numerator;
                    uint following;
                    if (shift == 0)
                    {
                        numerator = highWide << 32 | middle;
                        following = low;
                    }
                    else
                    {
                        uint lowest = current - 3 >= 0 ? dividend[current - 3] : 0u;
                        numerator = highWide << 32 + shift | (ulong)middle << shift | (ulong)low >> 32 - shift;
                        following = (current - 2 >= 0 ? low << shift : 0u) | lowest >> 32 - shift;
                    }
                    ulong estimate = numerator / normalizedHigh;
                    ulong rest = numerator % normalizedHigh;
                    // A quotient word cannot exceed 0xFFFFFFFF; capping moves the excess multiples
                    // of normalizedHigh into rest, so numerator stays estimate * normalizedHigh +
                    // rest.
                    if (estimate >= 4294967295ul)
                    {
                        rest += (estimate - 4294967295ul) * normalizedHigh;
                        estimate = 4294967295ul;
                    }
                    // Lowers the estimate while the second divisor word shows it is too big; once
                    // rest passes 32 bits, Combine cannot hold it and the test stops.
                    while (rest <= 4294967295ul && estimate * normalizedNext > Combine((uint)rest, following))
                    {
                        rest += normalizedHigh;
                        estimate--;
                    }
                    if (estimate > 0ul)
                    {
                        ulong borrow = 0ul;
                        int target = position;
                        // Subtracts estimate * divisor from divisorLength words starting at
                        // position, with borrow carrying the product's high half and each
                        // wrap-around.
                        for (int index = 0; index < divisorLength; index++)
                        {
                            borrow += estimate * divisor[index];
                            uint subtrahend = (uint)borrow;
                            borrow >>= 32;
                            if (dividend[target] < subtrahend)
                            {
                                borrow++;
                            }
                            dividend[target] -= subtrahend;
                            target++;
                        }
                        // high, the word just above the subtracted span, is not touched by the
                        // loop; a borrow larger than it means the estimate was one too big, so one
                        // divisor is added back.
                        if (borrow > highWide)
                        {
                            estimate--;
                            borrow = 0ul;
                            for (int index = 0; index < divisorLength; index++)
                            {
                                borrow += (ulong)divisor[index] + (ulong)dividend[position + index];
                                dividend[position + index] = (uint)borrow;
                                borrow >>= 32;
                            }
                        }
                        // The live remainder now ends at position + divisorLength; at the end it
                        // is set to divisorLength words, which may have zero top words.
                        dividendLength = position + divisorLength;
                    }
                    // Every quotient position, zero or not, is written here.
                    if (quotient != null)
                    {
                        quotient[position] = (uint)estimate;
                    }
                    position--;
                    current--;
                }
                dividendLength = divisorLength;
            }
            else
            {
                quotientLength = 0;
            }
        }

        private static ulong Combine(uint high, uint low)
        {
            return (ulong)high << 32 | low;
        }

        /// <summary>
        /// Compares downward from the given indices and returns at the first differing word; if one
        /// side runs out first, the result is 0.
        /// </summary>
        private static int CompareTop(uint[] left, int leftIndex, uint[] right, int rightIndex)
        {
            int i = leftIndex;
            int j = rightIndex;
            while (i >= 0 && j >= 0)
            {
                uint leftWord = left[i];
                uint rightWord = right[j];
                if (leftWord < rightWord)
                {
                    return -1;
                }
                if (leftWord > rightWord)
                {
                    return 1;
                }
                i--;
                j--;
            }
            return 0;
        }
    }
}
