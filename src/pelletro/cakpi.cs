namespace pelletro
{
    using System;
    using System.Security.Cryptography;
    using System.Text;
    using Rebex.Security.Cryptography;

    /// <summary>
    /// PBKDF1 (PKCS #5): the hash of password and salt, hashed again iterations - 1 times; at
    /// most one hash length of key material.
    /// </summary>
    internal class cakpi
    {
        private readonly HashingAlgorithmId hashAlgorithm;
        private readonly byte[] password;
        private readonly byte[] salt;
        private readonly int iterations;

        public cakpi(HashingAlgorithmId hashAlgorithm, string password, byte[] salt, int iterations)
        {
            if (password == null)
                throw new ArgumentNullException("password");
            if (salt == null)
                throw new ArgumentNullException("salt");
            if (iterations < 1)
                throw new ArgumentOutOfRangeException("iterations");
            this.hashAlgorithm = hashAlgorithm;
            this.password = Encoding.UTF8.GetBytes(password);
            this.salt = salt;
            this.iterations = iterations;
        }

        public byte[] GetBytes(int count)
        {
            byte[] input = new byte[password.Length + salt.Length];
            Buffer.BlockCopy(password, 0, input, 0, password.Length);
            Buffer.BlockCopy(salt, 0, input, password.Length, salt.Length);
            byte[] hash = HashingAlgorithm.ComputeHash(hashAlgorithm, input);
            for (int i = 1; i < iterations; i++)
                hash = HashingAlgorithm.ComputeHash(hashAlgorithm, hash);
            if (count > hash.Length)
                throw new CryptographicException("PBKDF1 cannot derive more bytes than the hash length.");
            byte[] result = new byte[count];
            Buffer.BlockCopy(hash, 0, result, 0, count);
            return result;
        }
    }
}
