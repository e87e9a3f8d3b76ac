using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Policy and parameter helpers of the managed ciphers and hashes.
	/// </summary>
	internal static partial class CryptoHelper
	{
		/// <summary>
		/// True when the system allows only FIPS-approved algorithms.
		/// </summary>
		public static bool UseFipsAlgorithmsOnly
		{
			get { return CryptoConfig.AllowOnlyFipsAlgorithms; }
		}

		internal static RandomNumberGenerator CreateRandomNumberGenerator()
		{
			return RandomNumberGenerator.Create();
		}

		/// <summary>
		/// Returns count random bytes.
		/// </summary>
		internal static byte[] ayxfh(int count)
		{
			return GetRandomBytes(count);
		}

		public static byte[] GetRandomBytes(int count)
		{
			byte[] bytes = new byte[count];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(bytes);
			}
			return bytes;
		}

		/// <summary>
		/// Checks the key against the legal key sizes and the IV against the block size, and
		/// gives copies of both. ECB needs no IV: a missing one becomes a zero block.
		/// </summary>
		public static void AdjustParams(ref byte[] key, ref byte[] iv, int keySize, int blockSize, CipherMode mode, KeySizes[] legalKeySizes)
		{
			if (key == null)
				throw new ArgumentNullException("rgbKey");

			int bits = key.Length * 8;
			bool legal = false;
			foreach (KeySizes sizes in legalKeySizes)
			{
				if (bits >= sizes.MinSize && bits <= sizes.MaxSize && (sizes.SkipSize == 0 ? bits == sizes.MinSize : (bits - sizes.MinSize) % sizes.SkipSize == 0))
					legal = true;
			}
			if (!legal)
				throw new CryptographicException(Strings.InvalidKeySize);

			int blockBytes = blockSize >> 3;
			if (iv == null)
			{
				if (mode != CipherMode.ECB)
					throw new ArgumentNullException("rgbIV");
				iv = new byte[blockBytes];
			}
			else if (iv.Length != blockBytes)
			{
				throw new CryptographicException(Strings.InvalidIVSize);
			}

			key = (byte[])key.Clone();
			iv = (byte[])iv.Clone();
		}

		/// <summary>
		/// The same as UseFipsAlgorithmsOnly.
		/// </summary>
		internal static bool FipsMode
		{
			get { return UseFipsAlgorithmsOnly; }
		}
	}
}
