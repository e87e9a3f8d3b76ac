/*
 * Decrypts with ChaCha20-Poly1305 and checks the authentication tag when the final transform ends.
 * The caller supplies the 16-byte expected tag through SetExpectedTag before that transform. The
 * base class then calls OnFinish, which writes the Poly1305 result into a pooled 16-byte buffer
 * and compares it with the expected tag.
 */
using System;
using System.Security.Cryptography;

namespace pelletro
{
	internal class ChaCha20Poly1305Decryptor : ChaCha20Poly1305Transform, vxoin
	{
		public const string TagMismatchMessage = "Authentication tag check failed.";
		public const string TagLengthMessage = "Authentication tag must be exactly 16 bytes long.";

		private ArrayView<byte> expectedTag; // Authentication tag

		private readonly byte[] tagBuffer;
		private readonly ArrayView<byte> computedTag;

		public ChaCha20Poly1305Decryptor(byte[] key) : base(key, CipherDirection.Decrypt)
		{
			tagBuffer = affeo<byte>.hevhs.uxpjx(TagSize);
			computedTag = ArrayViewFactory.FromRange(tagBuffer, 0, TagSize);
		}

		public void SetExpectedTag(byte[] tag, int offset, int count)
		{
			#region Contracts
			jagkb.CheckArrayRange(tag, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13616), offset, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13806), count, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13822));

			// Any length other than 16 is rejected before the tag is stored, so the comparison in
			// OnFinish works on tags of equal size.
			if (count != TagSize)
				throw new ArgumentException(TagLengthMessage);
			#endregion

			expectedTag = ArrayViewFactory.CopyOfRange(tag, offset, count);
		}
		protected override void Dispose(bool disposing)
		{
			if (tagBuffer != null)
			{
				Array.Clear(tagBuffer, 0, tagBuffer.Length);
				affeo<byte>.hevhs.pqzta(tagBuffer);
			}
			base.Dispose(disposing);
		}
		protected override void OnFinish()
		{
			base.OnFinish();
			ArrayView<byte> computed = computedTag;
			ArrayView<byte> authtag = expectedTag;

			FinishTag(computed);
			// A mismatch throws CryptographicException, but only after ProcessData has already
			// written the plaintext into the caller's output array.
			if (!ByteArrayHelper.ConstantTimeEquals(computed, authtag))
				throw new CryptographicException(TagMismatchMessage);
		}
	}
}
