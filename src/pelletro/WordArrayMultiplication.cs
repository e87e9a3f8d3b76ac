/*
 * Schoolbook multiplication of little-endian 32-bit word arrays, computed column by column: each
 * result word sums every left[i] * right[j] whose i + j equals its index. The three loops cover
 * the columns where the shorter operand is still entering, where it lies wholly inside the longer
 * one, and where the longer one runs out.
 */
using System.Threading;

namespace pelletro
{
    static class WordArrayMultiplication
    {
        public static void Multiply(uint[] left, uint[] right, uint[] result)
        {
            if (!eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3496))
            {
                ulong low = 0ul;
                ulong high = 0ul;
                // Swaps the references so left is the shorter; result needs left.Length +
                // right.Length words, and every one of them is written.
                if (right.Length < left.Length)
                {
                    right = Interlocked.Exchange(ref left, right);
                }
                for (int column = 0; column < left.Length; column++)
                {
                    int leftIndex = column;
                    int rightIndex = 0;
                    while (leftIndex >= 0)
                    {
                        ulong product = (ulong)left[leftIndex] * (ulong)right[rightIndex];
                        // Low and high 32-bit halves of each product go into separate
                        // accumulators; after the column the low 32 bits are stored and the rest
                        // carries into the next column.
                        low += (uint)product;
                        high += product >> 32;
                        leftIndex--;
                        rightIndex++;
                    }
                    result[column] = (uint)low;
                    low = (low >> 32) + high;
                    high = 0ul;
                }
                for (int column = left.Length; column < right.Length; column++)
                {
                    int leftIndex = left.Length - 1;
                    int rightIndex = column - leftIndex;
                    while (leftIndex >= 0)
                    {
                        ulong product = (ulong)left[leftIndex] * (ulong)right[rightIndex];
                        low += (uint)product;
                        high += product >> 32;
                        leftIndex--;
                        rightIndex++;
                    }
                    result[column] = (uint)low;
                    low = (low >> 32) + high;
                    high = 0ul;
                }
                for (int column = right.Length; column < right.Length + left.Length; column++)
                {
                    int leftIndex = left.Length - 1;
                    // The final column finds no terms and receives only the remaining carry.
                    for (int rightIndex = column - leftIndex; rightIndex < right.Length; rightIndex++)
                    {
                        ulong product = (ulong)left[leftIndex] * (ulong)right[rightIndex];
                        low += (uint)product;
                        high += product >> 32;
                        leftIndex--;
                    }
                    result[column] = (uint)low;
                    low = (low >> 32) + high;
                    high = 0ul;
                }
            }
        }
    }
}
