using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;

namespace pelletro
{
	/// <summary>
	/// HMAC (RFC 2104) with SHA-256, SHA-384 or SHA-512, chosen by the output size in bytes (32,
	/// 48 or 64). The running MAC is a State: MakeHMAC keys it, Compute adds data, SafeGet writes
	/// the MAC.
	/// </summary>
	internal static class HmacSha2
	{
		/// <summary>
		/// The key used when none is given: the empty key.
		/// </summary>
		public static readonly byte[] DefaultKey = new byte[0];

		internal struct State
		{
			internal HashingAlgorithmId Algorithm;
			internal SmallHash Inner;
			internal byte[] OuterPad;
			internal int Size;

			/// <summary>
			/// Wipes the state; a default State is left as it is.
			/// </summary>
			public void Clear()
			{
				if (Inner != null)
					Inner.Dispose();
				if (OuterPad != null)
					Array.Clear(OuterPad, 0, OuterPad.Length);
				this = default(State);
			}
		}

		public static State MakeHMAC(lefum<byte> key, int size)
		{
			State state = new State();
			switch (size)
			{
				case 32:
					state.Algorithm = HashingAlgorithmId.SHA256;
					break;
				case 48:
					state.Algorithm = HashingAlgorithmId.SHA384;
					break;
				case 64:
					state.Algorithm = HashingAlgorithmId.SHA512;
					break;
				default:
					throw new CryptographicException(Strings.CryptoObjectInitFail);
			}
			state.Size = size;

			int blockSize = size > 32 ? 128 : 64;
			byte[] keyBytes = key.whqjl();
			// A key longer than the block is replaced by its hash.
			if (keyBytes.Length > blockSize)
			{
				SmallHash keyHash = SmallHash.Make(state.Algorithm);
				keyHash.Process(keyBytes, 0, keyBytes.Length);
				keyBytes = keyHash.GetHash();
			}

			byte[] innerPad = new byte[blockSize];
			state.OuterPad = new byte[blockSize];
			Array.Copy(keyBytes, innerPad, keyBytes.Length);
			Array.Copy(keyBytes, state.OuterPad, keyBytes.Length);
			for (int i = 0; i < blockSize; i++)
			{
				innerPad[i] ^= 0x36;
				state.OuterPad[i] ^= 0x5c;
			}

			state.Inner = SmallHash.Make(state.Algorithm);
			state.Inner.Process(innerPad, 0, blockSize);
			Array.Clear(innerPad, 0, blockSize);
			return state;
		}

		public static void Compute(ref State state, lefum<byte> data)
		{
			if (data.ngytd > 0)
				state.Inner.Process(data.sbzvc, data.gttla, data.ngytd);
		}

		/// <summary>
		/// Finishes the MAC into output, which must hold the MAC size.
		/// </summary>
		public static void SafeGet(ref State state, lefum<byte> output)
		{
			if (output.ngytd < state.Size)
				throw new ArgumentException(InternalExceptionMessages.StateNot16, "output");

			byte[] inner = state.Inner.GetHash();
			SmallHash outer = SmallHash.Make(state.Algorithm);
			outer.Process(state.OuterPad, 0, state.OuterPad.Length);
			outer.Process(inner, 0, inner.Length);
			((lefum<byte>)outer.GetHash()).ovgqd(output);
			outer.Dispose();
		}
	}
}
