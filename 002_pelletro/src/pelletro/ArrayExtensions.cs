using System;
using System.Linq;
using System.Collections.Generic;

namespace pelletro
{
    /// <summary>
    /// Helpers over the segmented lefum arrays. Operations that join parts build a lefum from
    /// several parts rather than copying elements into one buffer.
    /// </summary>
    internal static class ArrayExtensions
    {
        /// <summary>
        /// Concatenates this array with the given arrays.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="others"/>
        /// is <see langword="null" />.</exception>
        public static lefum<T> ConcatAll<T>(this lefum<T> first, params lefum<T>[] others)
        {
            if (others == null)
            {
                throw new ArgumentNullException(@"p1");
            }

            // first is passed to tnukt together with others, and the combined sequence becomes the
            // parts of a single lefum.
            return others.tnukt<lefum<T>>(first).Flatten<T>();
        }

        /// <summary>
        /// Concatenates two arrays.
        /// </summary>
        /// <returns>
        /// Concatenated array.
        /// </returns>
        /// <remarks>
        /// If one of the operands is an empty array, the result of
        /// this method is the other operand itself (not a new instance with
        /// the copy of elements.)
        /// </remarks>
        public static lefum<T> ConcatWith<T>(this lefum<T> first, lefum<T> second)
        {
            lefum<T>[] parts;
            
            // Empty operands are short-circuited, so no two-part wrapper is ever built around an
            // empty part.
            if (first.sbjfl && second.sbjfl)
            {
                return lefum<T>.btmwv;
            }

            if (first.sbjfl)
            {
                // The other operand is returned as the same instance, so later writes through
                // either reference affect the same storage.
                return second;
            }

            if (second.sbjfl)
            {
                return first;
            }

            parts = new lefum<T>[2];

            parts[0] = first;
            parts[1] = second;

            // Exactly two parts, in argument order.
            return new lefum<T>(parts);
        }

        /// <summary>
        /// Concatenates a number of arrays.
        /// </summary>
        /// <returns>
        /// Concatenated arrays.
        /// </returns>
        public static lefum<T> Flatten<T>(this IEnumerable<lefum<T>> arrays)
        {
            if (arrays == null)
            {
                throw new ArgumentNullException(@"p1");
            }

            // ToArray snapshots the sequence, so a lazy enumerable is enumerated exactly once
            // here.
            return new lefum<T>(arrays.ToArray());
        }

        /// <summary>
        /// Concatenates a number of arrays.
        /// </summary>
        /// <returns>
        /// Concatenated arrays.
        /// </returns>
        public static lefum<T> ConcatRange<T>(this lefum<T> first, IEnumerable<lefum<T>> others)
        {
            if (others == null)
            {
                throw new ArgumentNullException(@"p1");
            }

            // Same as ConcatAll, but takes any enumerable instead of a params array.
            return others.tnukt<lefum<T>>(first).Flatten<T>();
        }

        /// <summary>
        /// Sets all elements to zero.
        /// </summary>
        /// <returns>
        /// Provided array.
        /// </returns>
        public static lefum<byte> Zero(this lefum<byte> array)
        {
            // An empty array is returned unchanged, with no access to its storage.
            if (array.sbjfl)
            {
                return array;
            }

            // A lefum backed by one contiguous range is cleared in a single call. Otherwise each
            // element is written through the indexer, which spans all parts.
            if (array.jrcpa)
            {
                Array.Clear(array.sbzvc, array.gttla, array.mlnhh);
            }
            else
            {
                for (int index = 0; index < array.ngytd; index++)
                {
                    array[index] = 0;
                }
            }

            return array;
        }

        /// <summary>
        /// Sets all elements to the default value.
        /// </summary>
        /// <returns>
        /// Provided array.
        /// </returns>
        public static lefum<T> ClearAll<T>(this lefum<T> array)
        {
            int index;

            if (array.sbjfl)
            {
                return array;
            }

            if (array.jrcpa)
            {
                // Array.Clear sets reference types to null and value types to zero, which matches
                // default(T).
                Array.Clear(array.sbzvc, array.gttla, array.mlnhh);
            }
            else
            {
                for (index = 0; index < array.ngytd; index++)
                {
                    array[index] = default(T);
                }
            }

            return array;
        }

        /// <summary>
        /// Crops the array to the given size.
        /// </summary>
        /// <param name="size">The new array size. Must be nonnegative.</param>
        /// <returns>
        /// Array crop result. If <paramref name="size" /> is zero, this array is
        /// returned.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="size" /> is
        /// negative.</exception>
        public static lefum<T> Crop<T>(this lefum<T> array, int size)
        {
            if (size < 0)
            {
                throw new ArgumentOutOfRangeException("p1");
            }

            // Size zero returns the same instance, not a new empty array.
            if (size == 0)
            {
                return array;
            }

            // A new zero-filled buffer of size elements is handed to jcskb.
            return array.jcskb(new T[size]);
        }

        /// <summary>
        /// Extends the array to the given size.
        /// </summary>
        /// <param name="size">The new array size. Must be nonnegative.</param>
        /// <returns>
        /// Array extension result. If <paramref name="size" /> is zero, this array is
        /// returned.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="size" /> is
        /// negative.</exception>
        public static lefum<T> Extend<T>(this lefum<T> array, int size)
        {
            if (size < 0)
            {
                throw new ArgumentOutOfRangeException("p1");
            }

            if (size == 0)
            {
                // Size zero returns the same instance.
                return array;
            }

            // oskay receives a new buffer of size default-valued elements.
            return array.oskay(new T[size]);
        }

        /// <summary>
        /// Computes the sum of values of items in this array.
        /// </summary>
        /// <returns>
        /// Sum of values.
        /// </returns>
        /// <exception cref="OverflowException">The sum is greater than <see
        /// cref="Int32.MaxValue"/> or lesser than <see cref="Int32.MinValue"/>.</exception>
        public static int SumValues(this lefum<int> array)
        {
            int sum;
            int length, index;

            if (array.sbjfl)
            {
                // An empty array sums to 0.
                return 0;
            }

            sum = 0;
            length = array.ngytd;

            // The loop starts at 0 and runs while index is below ngytd.
            for (index = 0; index < length; index++)
            {
                // checked throws OverflowException instead of wrapping. For example, int.MaxValue
                // plus 1 throws.
                sum = checked(sum + array[index]);
            }

            return sum;
        }

        /// <summary>
        /// Computes the sum of values of items in this array.
        /// </summary>
        /// <returns>
        /// Sum of values.
        /// </returns>
        /// <exception cref="OverflowException">The sum is greater than <see
        /// cref="Int64.MaxValue"/> or lesser than <see cref="Int64.MinValue"/>.</exception>
        public static long SumValues(this lefum<long> array)
        {
            long sum;
            int length, index;

            if (array.sbjfl)
            {
                return 0;
            }

            sum = 0L;
            length = array.ngytd;

            for (index = 0; index < length; index++)
            {
                // The long sum is checked in the same way, so it throws rather than wrapping past
                // Int64 limits.
                sum = checked(sum + array[index]);
            }

            return sum;
        }
    }
}
