using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	public abstract class Blowfish : SymmetricAlgorithm
	{
		protected Blowfish()
		{
			// Keys of 32 to 448 bits in whole bytes, a 128-bit key by default, and 64-bit blocks.
			KeySizeValue = 128;
			BlockSizeValue = 64;
			LegalKeySizesValue = new KeySizes[] { new KeySizes(32, 448, 8) };
			LegalBlockSizesValue = new KeySizes[] { new KeySizes(64, 64, 0) };
		}
	}
}
