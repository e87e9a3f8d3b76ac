/*
 * Sets Twofish defaults of a 192-bit key and 128-bit block, takes legal sizes from
 * CryptoCore.TwofishAlgorithm, and creates TwofishManaged instances.
 */
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	public abstract class Twofish : SymmetricAlgorithm
	{
		protected Twofish()
		{
			KeySizeValue = 192;
			BlockSizeValue = 128;
			LegalKeySizesValue = CryptoCore.TwofishAlgorithm.GetLegalKeySizes();
			LegalBlockSizesValue = CryptoCore.TwofishAlgorithm.GetLegalBlockSizes();
		}

		public static Twofish Create()
		{
			return new TwofishManaged();
		}
	}
}
