namespace pelletro
{
    using System;
    using System.Security.Cryptography;

    /// <summary>
    /// Encodes and decodes elliptic curve points in the uncompressed form 04 || X || Y.
    /// </summary>
    internal static class qwqca
    {
        /// <summary>
        /// Decodes an uncompressed point.
        /// </summary>
        public static fjddw vrdfw(byte[] point)
        {
            if (point == null || point.Length < 3 || point[0] != 4 || point.Length % 2 != 1)
                throw new CryptographicException("Unsupported elliptic curve point encoding.");
            int size = (point.Length - 1) / 2;
            fjddw result = new fjddw();
            result.X = new byte[size];
            result.Y = new byte[size];
            Buffer.BlockCopy(point, 1, result.X, 0, size);
            Buffer.BlockCopy(point, 1 + size, result.Y, 0, size);
            return result;
        }

        /// <summary>
        /// Encodes the point, each coordinate as many bytes as the curve size needs.
        /// </summary>
        public static byte[] oknzw(fjddw parameters, string curve)
        {
            int size = (AlgorithmNames.GetCurveSize(curve) + 7) / 8;
            byte[] result = new byte[1 + 2 * size];
            result[0] = 4;
            Put(parameters.X, result, 1, size);
            Put(parameters.Y, result, 1 + size, size);
            return result;
        }

        private static void Put(byte[] coordinate, byte[] target, int offset, int size)
        {
            byte[] value = Asn1Integer.ToFixedLength(coordinate, size, coordinate.Length);
            Buffer.BlockCopy(value, 0, target, offset, size);
        }
    }
}
