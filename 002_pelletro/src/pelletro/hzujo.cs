using System;
using System.Security.Cryptography;

namespace pelletro
{
	internal class hzujo : qcdad, vxoin
	{
		public const string tqrbr = "Authentication tag check failed.";
		public const string yaisg = "Authentication tag must be exactly 16 bytes long.";

		private lefum<byte> expectedTag; // Authentication tag

		private readonly byte[] tagBuffer;
		private readonly lefum<byte> computedTag;

		public hzujo(byte[] key) : base(key, CipherDirection.Decrypt)
		{
			tagBuffer = affeo<byte>.hevhs.uxpjx(zsufv);
			computedTag = ztwml.popcj(tagBuffer, 0, zsufv);
		}

		public void flfgw(byte[] tag, int offset, int count)
		{
			#region Contracts
			jagkb.bmjvd(tag, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13616), offset, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13806), count, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13822));

			// The tag must be exactly 16 bytes.
			if (count != zsufv)
				throw new ArgumentException(yaisg);
			#endregion

			expectedTag = ztwml.matqu(tag, offset, count);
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
			lefum<byte> computed = computedTag;
			lefum<byte> authtag = expectedTag;

			// betyf has already written the decrypted output when this throws, so callers must
			// discard it on failure.
			lfkel(computed);
			if (!aidxv.ynxoo(computed, authtag))
				throw new CryptographicException(tqrbr);
		}
	}
}
