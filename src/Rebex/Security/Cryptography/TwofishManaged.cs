/*
 * Provides a managed implementation of the Twofish base class. Construction may fail when
 * CryptoHelper reports a FIPS-only policy, and the Mode and Padding setters accept only a few
 * values. CreateEncryptor and CreateDecryptor pass the key and IV through
 * CryptoHelper.AdjustParams, then wrap a CryptoCore.TwofishAlgorithm built from the key in a
 * pelletro.BlockCipherTransform.
 */
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	public class TwofishManaged : Twofish
	{
		public TwofishManaged()
			: this(false)
		{
		}

		/// <summary>
		/// Only code inside the assembly can pass true to skip the FIPS check.
		/// </summary>
		internal TwofishManaged(bool skipFipsCheck)
		{
			if (!skipFipsCheck && CryptoHelper.UseFipsAlgorithmsOnly)
			{
				throw new CryptographicException(StringDecryptor.Get(87638));
			}
		}

		public override void GenerateIV()
		{
			// With the base class's 128-bit block size, 128 >> 3 gives a 16-byte IV.
			IVValue = CryptoHelper.GetRandomBytes(BlockSizeValue >> 3);
		}

		public override void GenerateKey()
		{
			// With the default 192-bit key, 192 >> 3 gives 24 random bytes.
			KeyValue = CryptoHelper.GetRandomBytes(KeySizeValue >> 3);
		}

		public override CipherMode Mode
		{
			get
			{
				return ModeValue;
			}
			set
			{
				switch (value)
				{
				// Any mode other than ECB or CBC throws and leaves ModeValue unchanged.
				case CipherMode.ECB:
				case CipherMode.CBC:
					ModeValue = value;
					break;
				default:
					throw new CryptographicException(string.Format(StringDecryptor.Get(91542), value));
				}
			}
		}

		public override PaddingMode Padding
		{
			get
			{
				return PaddingValue;
			}
			set
			{
				switch (value)
				{
				// Other padding modes throw and leave PaddingValue unchanged.
				case PaddingMode.None:
				case PaddingMode.PKCS7:
				case PaddingMode.Zeros:
					PaddingValue = value;
					break;
				default:
					throw new CryptographicException(string.Format(StringDecryptor.Get(91592), value));
				}
			}
		}

		public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
		{
			CryptoHelper.AdjustParams(ref rgbKey, ref rgbIV, KeySizeValue, BlockSizeValue, ModeValue, LegalKeySizesValue);
			// The final argument is true here and false in CreateDecryptor, so it selects
			// encryption.
			return new pelletro.BlockCipherTransform(new CryptoCore.TwofishAlgorithm(rgbKey), rgbIV, ModeValue, PaddingValue, true);
		}

		public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
		{
			CryptoHelper.AdjustParams(ref rgbKey, ref rgbIV, KeySizeValue, BlockSizeValue, ModeValue, LegalKeySizesValue);
			return new pelletro.BlockCipherTransform(new CryptoCore.TwofishAlgorithm(rgbKey), rgbIV, ModeValue, PaddingValue, false);
		}
	}
}
