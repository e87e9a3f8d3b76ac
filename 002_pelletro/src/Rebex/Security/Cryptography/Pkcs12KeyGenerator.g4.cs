// Stand-in for G3's Pkcs12KeyGenerator.cs (the members tzoxb.cs calls); the G3 class replaces it.
namespace Rebex.Security.Cryptography
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Derives key (id 1), IV (id 2) or MAC (id 3) bytes from a password by the PKCS #12 scheme
    /// (RFC 7292, appendix B).
    /// </summary>
    public class Pkcs12KeyGenerator : DeriveBytes
    {
        private readonly HashingAlgorithmId algorithm;
        private readonly byte[] password;
        private readonly byte[] salt;
        private readonly int iterations;
        private readonly int id;

        public Pkcs12KeyGenerator(HashingAlgorithmId algorithm, string password, byte[] salt, int iterations, int id)
        {
            if (password == null)
                throw new ArgumentNullException("password");
            if (salt == null)
                throw new ArgumentNullException("salt");
            this.algorithm = algorithm;
            // The password is a BMPString with its two-byte terminator.
            this.password = Encoding.BigEndianUnicode.GetBytes(password + "\0");
            this.salt = salt;
            this.iterations = iterations;
            this.id = id;
        }

        public override byte[] GetBytes(int cb)
        {
            int u = HashingAlgorithm.ngcdz(algorithm).Value;
            int v = u > 32 ? 128 : 64;
            byte[] d = new byte[v];
            for (int i = 0; i < v; i++)
                d[i] = (byte)id;
            byte[] s = Repeat(salt, v);
            byte[] p = Repeat(password, v);
            byte[] block = new byte[s.Length + p.Length];
            Buffer.BlockCopy(s, 0, block, 0, s.Length);
            Buffer.BlockCopy(p, 0, block, s.Length, p.Length);

            byte[] result = new byte[cb];
            for (int offset = 0; offset < cb; offset += u)
            {
                byte[] input = new byte[v + block.Length];
                Buffer.BlockCopy(d, 0, input, 0, v);
                Buffer.BlockCopy(block, 0, input, v, block.Length);
                byte[] a = HashingAlgorithm.ComputeHash(algorithm, input);
                for (int i = 1; i < iterations; i++)
                    a = HashingAlgorithm.ComputeHash(algorithm, a);
                Buffer.BlockCopy(a, 0, result, offset, Math.Min(u, cb - offset));

                // Each v-byte block of I becomes (block + B + 1) mod 2^(8v), B being A repeated.
                byte[] b = Repeat(a, v);
                for (int j = 0; j < block.Length; j += v)
                {
                    int carry = 1;
                    for (int k = v - 1; k >= 0; k--)
                    {
                        carry += block[j + k] + b[k % b.Length];
                        block[j + k] = (byte)carry;
                        carry >>= 8;
                    }
                }
            }
            return result;
        }

        public override void Reset()
        {
        }

        private static byte[] Repeat(byte[] data, int v)
        {
            if (data.Length == 0)
                return data;
            byte[] result = new byte[v * ((data.Length + v - 1) / v)];
            for (int i = 0; i < result.Length; i++)
                result[i] = data[i % data.Length];
            return result;
        }
    }
}
