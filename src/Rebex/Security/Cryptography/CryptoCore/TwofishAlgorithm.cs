using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

namespace Rebex.Security.Cryptography.CryptoCore
{
	/// <summary>
	/// The Twofish block cipher for BlockCipherTransform, done by the Twofish engine of the
	/// BouncyCastle.Cryptography package.
	/// </summary>
	internal class TwofishAlgorithm : pelletro.virhz
	{
		private readonly TwofishEngine encryptor = new TwofishEngine();
		private readonly TwofishEngine decryptor = new TwofishEngine();

		public TwofishAlgorithm(byte[] key)
		{
			encryptor.Init(true, new KeyParameter(key));
			decryptor.Init(false, new KeyParameter(key));
		}

		public static KeySizes[] GetLegalKeySizes()
		{
			return new KeySizes[] { new KeySizes(128, 256, 64) };
		}

		public static KeySizes[] GetLegalBlockSizes()
		{
			return new KeySizes[] { new KeySizes(128, 128, 0) };
		}

		public void fljbs(byte[] input, int inputOffset, byte[] output, int outputOffset)
		{
			encryptor.ProcessBlock(input, inputOffset, output, outputOffset);
		}

		public void fcrlu(byte[] input, int inputOffset, byte[] output, int outputOffset)
		{
			decryptor.ProcessBlock(input, inputOffset, output, outputOffset);
		}
	}
}
