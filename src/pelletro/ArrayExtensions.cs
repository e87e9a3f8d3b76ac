using System;
using System.Linq;
using System.Collections.Generic;

namespace pelletro
{
    /// <summary>
    /// Helpers over the segmented ArrayView arrays. Operations that join parts build a ArrayView from
    /// several parts rather than copying elements into one buffer.
    /// </summary>
    internal static class ArrayExtensions
    {
        /// <summary>
        /// Concatenates this array with the given arrays.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="others"/>
        /// is <see langword="null" />.</exception>
        public static ArrayView<T> ConcatAll<T>(this ArrayView<T> first, params ArrayView<T>[] others)
        {
            if (others == null)
            {
                throw new ArgumentNullException(@"p1");
            }

            // first is passed to Prepend together with others, and the combined sequence becomes the
            // parts of a single ArrayView.
            return others.Prepend<ArrayView<T>>(first).Flatten<T>();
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
        public static ArrayView<T> ConcatWith<T>(this ArrayView<T> first, ArrayView<T> second)
        {
            ArrayView<T>[] parts;
            
            // Empty operands are short-circuited, so no two-part wrapper is ever built around an
            // empty part.
            if (first.IsEmpty && second.IsEmpty)
            {
                return ArrayView<T>.Empty;
            }

            if (first.IsEmpty)
            {
                // The other operand is returned as the same instance, so later writes through
                // either reference affect the same storage.
                return second;
            }

            if (second.IsEmpty)
            {
                return first;
            }

            parts = new ArrayView<T>[2];

            parts[0] = first;
            parts[1] = second;

            // Exactly two parts, in argument order.
            return new ArrayView<T>(parts);
        }

        /// <summary>
        /// Concatenates a number of arrays.
        /// </summary>
        /// <returns>
        /// Concatenated arrays.
        /// </returns>
        public static ArrayView<T> Flatten<T>(this IEnumerable<ArrayView<T>> arrays)
        {
            if (arrays == null)
            {
                throw new ArgumentNullException(@"p1");
            }

            // ToArray snapshots the sequence, so a lazy enumerable is enumerated exactly once
            // here.
            return new ArrayView<T>(arrays.ToArray());
        }

        /// <summary>
        /// Concatenates a number of arrays.
        /// </summary>
        /// <returns>
        /// Concatenated arrays.
        /// </returns>
        public static ArrayView<T> ConcatRange<T>(this ArrayView<T> first, IEnumerable<ArrayView<T>> others)
        {
            if (others == null)
            {
                throw new ArgumentNullException(@"p1");
            }

            // Same as ConcatAll, but takes any enumerable instead of a params array.
            return others.Prepend<ArrayView<T>>(first).Flatten<T>();
        }

        /// <summary>
        /// Sets all elements to zero.
        /// </summary>
        /// <returns>
        /// Provided array.
        /// </returns>
        public static ArrayView<byte> Zero(this ArrayView<byte> array)
        {
            // An empty array is returned unchanged, with no access to its storage.
            if (array.IsEmpty)
            {
                return array;
            }

            // A ArrayView backed by one contiguous range is cleared in a single call. Otherwise each
            // element is written through the indexer, which spans all parts.
            if (array.IsContiguous)
            {
                Array.Clear(array.Array, array.Offset, array.Length);
            }
            else
            {
                for (int index = 0; index < array.Count; index++)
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
        public static ArrayView<T> ClearAll<T>(this ArrayView<T> array)
        {
            int index;

            if (array.IsEmpty)
            {
                return array;
            }

            if (array.IsContiguous)
            {
                // Array.Clear sets reference types to null and value types to zero, which matches
                // default(T).
                Array.Clear(array.Array, array.Offset, array.Length);
            }
            else
            {
                for (index = 0; index < array.Count; index++)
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
        public static ArrayView<T> Crop<T>(this ArrayView<T> array, int size)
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

            // A new zero-filled buffer of size elements is handed to Concat.
            return array.Concat(new T[size]);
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
        public static ArrayView<T> Extend<T>(this ArrayView<T> array, int size)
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

            // ConcatInFront receives a new buffer of size default-valued elements.
            return array.ConcatInFront(new T[size]);
        }

        /// <summary>
        /// Computes the sum of values of items in this array.
        /// </summary>
        /// <returns>
        /// Sum of values.
        /// </returns>
        /// <exception cref="OverflowException">The sum is greater than <see
        /// cref="Int32.MaxValue"/> or lesser than <see cref="Int32.MinValue"/>.</exception>
        public static int SumValues(this ArrayView<int> array)
        {
            int sum;
            int length, index;

            if (array.IsEmpty)
            {
                // An empty array sums to 0.
                return 0;
            }

            sum = 0;
            length = array.Count;

            // The loop starts at 0 and runs while index is below Count.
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
        public static long SumValues(this ArrayView<long> array)
        {
            long sum;
            int length, index;

            if (array.IsEmpty)
            {
                return 0;
            }

            sum = 0L;
            length = array.Count;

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
