using System;

namespace pelletro
{
    /// <summary>
    ///     实用方法。
    /// </summary>
    internal class nxdjb
    {
        /// <summary>
        ///     将两个 byte 类型的张量合并到指定的张量上。三个张量的每个 byte 类型的元素数量要求相等。
        /// </summary>
        /// <param name="first">第一个要合并的张量。</param>
        /// <param name="second">第二个要合并的张量。</param>
        /// <param name="destination">要合并到的张量。</param>
        /// <returns>返回参数中的目标张量。</returns>
        public static ArrayView<byte> dbqoj (ArrayView<byte> first, ArrayView<byte> second, ArrayView<byte> destination)
        {
            // When IsEmpty is set on all three, destination is returned unchanged and the counts are
            // never compared.
            if (first.IsEmpty && second.IsEmpty && destination.IsEmpty)
            {
                return destination;
            }

            if (first.Count != second.Count || first.Count != destination.Count)
            {
                throw new ArgumentException("The elements count of the three tensors is not equal one another.");
            }

            // The check above guarantees first.Count is the count for all three.
            ByteArrayHelper.Xor(first.AsArray(), 0, second.AsArray(), 0, destination.AsArray(), 0, first.Count);
            return destination;
        }
    }
}
