using System;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// HMAC (RFC 2104) over any hash transform. The block is 64 bytes for hashes of up to 256
	/// bits and 128 bytes for SHA-384 and SHA-512.
	/// </summary>
	internal class HMAC : KeyedHashAlgorithm
	{
		private readonly IHashTransform transform;
		private readonly byte[] innerPad;
		private readonly byte[] outerPad;

		public HMAC(IHashTransform transform, byte[] key)
		{
			this.transform = transform;
			HashSizeValue = transform.HashSize;
			int blockSize = transform.HashSize > 256 ? 128 : 64;

			// A key longer than the block is replaced by its hash.
			if (key.Length > blockSize)
			{
				transform.Reset();
				transform.Process(key, 0, key.Length);
				key = transform.GetHash();
			}

			innerPad = new byte[blockSize];
			outerPad = new byte[blockSize];
			Array.Copy(key, innerPad, key.Length);
			Array.Copy(key, outerPad, key.Length);
			for (int i = 0; i < blockSize; i++)
			{
				innerPad[i] ^= 0x36;
				outerPad[i] ^= 0x5c;
			}
			Initialize();
		}

		public override void Initialize()
		{
			transform.Reset();
			transform.Process(innerPad, 0, innerPad.Length);
		}

		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			transform.Process(array, ibStart, cbSize);
		}

		protected override byte[] HashFinal()
		{
			byte[] inner = transform.GetHash();
			transform.Reset();
			transform.Process(outerPad, 0, outerPad.Length);
			transform.Process(inner, 0, inner.Length);
			byte[] result = transform.GetHash();
			// Keyed again at once, so the next message can follow without Initialize.
			Initialize();
			return result;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Array.Clear(innerPad, 0, innerPad.Length);
				Array.Clear(outerPad, 0, outerPad.Length);
				transform.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
