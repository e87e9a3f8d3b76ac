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
        public static lefum<byte> dbqoj (lefum<byte> first, lefum<byte> second, lefum<byte> destination)
        {
            // When sbjfl is set on all three, destination is returned unchanged and the counts are
            // never compared.
            if (first.sbjfl && second.sbjfl && destination.sbjfl)
            {
                return destination;
            }

            if (first.ngytd != second.ngytd || first.ngytd != destination.ngytd)
            {
                throw new ArgumentException("The elements count of the three tensors is not equal one another.");
            }

            // The check above guarantees first.ngytd is the count for all three.
            ByteArrayHelper.Xor(first.ygdky(), 0, second.ygdky(), 0, destination.ygdky(), 0, first.ngytd);
            return destination;
        }
    }
}
