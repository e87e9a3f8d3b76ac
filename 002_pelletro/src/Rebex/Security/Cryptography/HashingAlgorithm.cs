using System;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// A hash algorithm chosen by its id, computed by the framework's implementation. Handles MD5,
	/// SHA-1, SHA-256, SHA-384 and SHA-512.
	/// </summary>
	public class HashingAlgorithm : IDisposable
	{
		private readonly HashingAlgorithmId id;

		/// <summary>
		/// The flag is the callers' choice of implementation; the framework's one serves every
		/// caller here, so it changes nothing.
		/// </summary>
		internal HashingAlgorithm(HashingAlgorithmId id, bool flag)
		{
			this.id = id;
		}

		internal Transform CreateTransform()
		{
			System.Security.Cryptography.HashAlgorithm hash;
			switch (id)
			{
				case HashingAlgorithmId.MD5: hash = System.Security.Cryptography.MD5.Create(); break;
				case HashingAlgorithmId.SHA1: hash = System.Security.Cryptography.SHA1.Create(); break;
				case HashingAlgorithmId.SHA256: hash = System.Security.Cryptography.SHA256.Create(); break;
				case HashingAlgorithmId.SHA384: hash = System.Security.Cryptography.SHA384.Create(); break;
				case HashingAlgorithmId.SHA512: hash = System.Security.Cryptography.SHA512.Create(); break;
				default: throw new System.Security.Cryptography.CryptographicException("Unsupported hash algorithm: " + id + ".");
			}
			return new Transform(hash);
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Hashes data given in parts: Process any number of times, then GetHash once.
		/// </summary>
		internal sealed class Transform : IDisposable
		{
			private readonly System.Security.Cryptography.HashAlgorithm hash;

			internal Transform(System.Security.Cryptography.HashAlgorithm hash)
			{
				this.hash = hash;
			}

			public void Process(byte[] buffer, int offset, int count)
			{
				hash.TransformBlock(buffer, offset, count, null, 0);
			}

			public byte[] GetHash()
			{
				hash.TransformFinalBlock(new byte[0], 0, 0);
				return hash.Hash;
			}

			public void Dispose()
			{
				((IDisposable)hash).Dispose();
			}
		}
	}
}
