namespace Rebex.Security.Cryptography
{
    using System;
    using System.Security.Cryptography;

    /// <summary>
    /// Symmetric ciphers.
    /// </summary>
    public enum SymmetricKeyAlgorithmId
    {
        DES = 0,
        TripleDES = 1,
        AES = 2,
        ArcTwo = 3,
        ArcFour = 4,
    }

    /// <summary>
    /// A symmetric cipher chosen by name ("DES", "TripleDES", "RC2", "RC4", "AES") or by the OID of its CBC mode,
    /// with its key, IV and settings.
    /// </summary>
    public class SymmetricKeyAlgorithm
    {
        private readonly SymmetricKeyAlgorithmId algorithm;
        private readonly SymmetricAlgorithm cipher;
        private int effectiveKeySize;

        public SymmetricKeyAlgorithm(string name)
        {
            int keySize = 0;
            switch (name)
            {
                case "DES":
                case "1.3.14.3.2.7":
                    algorithm = SymmetricKeyAlgorithmId.DES;
                    cipher = DES.Create();
                    break;
                case "TripleDES":
                case "1.2.840.113549.3.7":
                    algorithm = SymmetricKeyAlgorithmId.TripleDES;
                    cipher = TripleDES.Create();
                    break;
                case "RC2":
                case "1.2.840.113549.3.2":
                    algorithm = SymmetricKeyAlgorithmId.ArcTwo;
                    cipher = RC2.Create();
                    break;
                case "RC4":
                    algorithm = SymmetricKeyAlgorithmId.ArcFour;
                    cipher = new Rc4Cipher();
                    break;
                case "2.16.840.1.101.3.4.1.2":
                    keySize = 128;
                    goto case "AES";
                case "2.16.840.1.101.3.4.1.22":
                    keySize = 192;
                    goto case "AES";
                case "2.16.840.1.101.3.4.1.42":
                    keySize = 256;
                    goto case "AES";
                case "AES":
                    algorithm = SymmetricKeyAlgorithmId.AES;
                    cipher = Aes.Create();
                    break;
                default:
                    throw new CryptographicException("Symmetric algorithm '" + name + "' is not supported.");
            }
            cipher.Mode = CipherMode.CBC;
            if (keySize != 0)
                cipher.KeySize = keySize;
        }

        public SymmetricKeyAlgorithmId Algorithm
        {
            get { return algorithm; }
        }

        /// <summary>
        /// The RC2 effective key size in bits; the key size when not set.
        /// </summary>
        public int EffectiveKeySize
        {
            get { return effectiveKeySize != 0 ? effectiveKeySize : KeySize; }
            set { effectiveKeySize = value; }
        }

        public CipherMode Mode
        {
            get { return Cipher.Mode; }
            set { Cipher.Mode = value; }
        }

        public PaddingMode Padding
        {
            get { return Cipher.Padding; }
            set { Cipher.Padding = value; }
        }

        public int KeySize
        {
            get { return Cipher.KeySize; }
            set { Cipher.KeySize = value; }
        }

        public int BlockSize
        {
            get { return Cipher.BlockSize; }
            set { Cipher.BlockSize = value; }
        }

        public void SetKey(byte[] key)
        {
            Cipher.Key = key;
        }

        public void SetIV(byte[] iv)
        {
            Cipher.IV = iv;
        }

        /// <summary>
        /// Takes a key of KeySize bits from the generator.
        /// </summary>
        public void DeriveKey(DeriveBytes generator)
        {
            SetKey(generator.GetBytes(KeySize / 8));
        }

        /// <summary>
        /// Takes an IV of BlockSize bits from the generator.
        /// </summary>
        public void DeriveIV(DeriveBytes generator)
        {
            SetIV(generator.GetBytes(BlockSize / 8));
        }

        public ICryptoTransform CreateDecryptor()
        {
            RC2 rc2 = Cipher as RC2;
            if (rc2 != null)
                rc2.EffectiveKeySize = EffectiveKeySize;
            return Cipher.CreateDecryptor();
        }

        private SymmetricAlgorithm Cipher
        {
            get
            {
                if (cipher == null)
                    throw new CryptographicException("Symmetric algorithm " + algorithm + " is not available.");
                return cipher;
            }
        }

        /// <summary>
        /// RC4 done by Rc4Transform. It is a stream cipher, so its block is one byte and the IV is
        /// not used; keys are 8 to 2048 bits in whole bytes, 128 bits by default.
        /// </summary>
        private class Rc4Cipher : SymmetricAlgorithm
        {
            public Rc4Cipher()
            {
                KeySizeValue = 128;
                BlockSizeValue = 8;
                LegalKeySizesValue = new KeySizes[] { new KeySizes(8, 2048, 8) };
                LegalBlockSizesValue = new KeySizes[] { new KeySizes(8, 8, 0) };
            }

            public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
            {
                return new pelletro.Rc4Transform(rgbKey);
            }

            public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
            {
                return new pelletro.Rc4Transform(rgbKey);
            }

            public override void GenerateIV()
            {
                IVValue = new byte[1];
            }

            public override void GenerateKey()
            {
                KeyValue = CryptoHelper.GetRandomBytes(KeySizeValue >> 3);
            }
        }
    }
}
