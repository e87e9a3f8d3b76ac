using System;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;

namespace pelletro
{
	/// <summary>
	/// HMAC (RFC 2104) with SHA-256, SHA-384 or SHA-512, chosen by the output size in bytes (32,
	/// 48 or 64), computed by HMAC over SmallHash. The running MAC is a State: MakeHMAC keys it,
	/// Compute adds data, SafeGet writes the MAC.
	/// </summary>
	internal static class HmacSha2
	{
		internal struct State
		{
			internal Rebex.Security.Cryptography.HMAC Mac;
			internal int Size;

			/// <summary>
			/// Wipes the state; a default State is left as it is.
			/// </summary>
			public void Clear()
			{
				if (Mac != null)
					Mac.Clear();
				this = default(State);
			}
		}

		public static State MakeHMAC(ArrayView<byte> key, int size)
		{
			HashingAlgorithmId algorithm;
			switch (size)
			{
				case 32:
					algorithm = HashingAlgorithmId.SHA256;
					break;
				case 48:
					algorithm = HashingAlgorithmId.SHA384;
					break;
				case 64:
					algorithm = HashingAlgorithmId.SHA512;
					break;
				default:
					throw new CryptographicException(Strings.CryptoObjectInitFail);
			}
			State state = new State();
			state.Size = size;
			state.Mac = new Rebex.Security.Cryptography.HMAC(SmallHash.Make(algorithm), key.ToArray());
			return state;
		}

		public static void Compute(ref State state, ArrayView<byte> data)
		{
			if (data.Count > 0)
				state.Mac.TransformBlock(data.Array, data.Offset, data.Count, null, 0);
		}

		/// <summary>
		/// Finishes the MAC into output, which must hold the MAC size.
		/// </summary>
		public static void SafeGet(ref State state, ArrayView<byte> output)
		{
			if (output.Count < state.Size)
				throw new ArgumentException(InternalExceptionMessages.StateNot16, "output");

			state.Mac.TransformFinalBlock(new byte[0], 0, 0);
			((ArrayView<byte>)state.Mac.Hash).CopyTo(output);
		}
	}
}
