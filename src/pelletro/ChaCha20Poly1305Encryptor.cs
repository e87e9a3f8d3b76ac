/*
 * Encrypts with ChaCha20-Poly1305. After the final transform, WriteTag writes the 16-byte Poly1305
 * tag at the given offset and returns 16.
 */
namespace pelletro
{
	internal class ChaCha20Poly1305Encryptor : ChaCha20Poly1305Transform, orlwn
	{
		public ChaCha20Poly1305Encryptor(byte[] key) : base(key, CipherDirection.Encrypt)
		{
		}

		public int WriteTag(byte[] output, int offset)
		{
			int tagLength = 16;
			FinishTag(ArrayViewFactory.FromRange(output, offset, tagLength));
			return tagLength;
		}
	}
}
