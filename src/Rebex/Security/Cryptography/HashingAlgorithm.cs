using System;
using System.Security.Cryptography;
using pelletro;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Hashes with the algorithm given by its id. The work is done by the managed transforms:
	/// MD4 and MD5 (MDTransformBase), SHA-1 (the platform's SHA-1) and SHA-2 (SmallHash).
	/// </summary>
	internal class HashingAlgorithm : IDisposable
	{
		private readonly HashingAlgorithmId id;
		private readonly bool skipFipsCheck;
		private IHashTransform transform;

		public HashingAlgorithm(HashingAlgorithmId id)
			: this(id, false)
		{
		}

		/// <summary>
		/// With skipFipsCheck true, MD4 and MD5 can be made when only FIPS algorithms are allowed.
		/// </summary>
		public HashingAlgorithm(HashingAlgorithmId id, bool skipFipsCheck)
		{
			this.id = id;
			this.skipFipsCheck = skipFipsCheck;
		}

		/// <summary>
		/// Returns a new transform, reset and ready for data.
		/// </summary>
		public IHashTransform CreateTransform()
		{
			switch (id)
			{
				case HashingAlgorithmId.MD4:
					return new MD4Managed(skipFipsCheck).GetTransform();
				case HashingAlgorithmId.MD5:
					return new MD5Managed(skipFipsCheck).GetTransform();
				case HashingAlgorithmId.SHA1:
					return new HashAlgorithmTransform(SHA1.Create());
				case HashingAlgorithmId.SHA224:
				case HashingAlgorithmId.SHA256:
				case HashingAlgorithmId.SHA384:
				case HashingAlgorithmId.SHA512:
					return SmallHash.Make(id);
				default:
					throw new CryptographicException(Strings.CryptoObjectInitFail);
			}
		}

		public byte[] ComputeHash(byte[] data)
		{
			return ComputeHash(data, 0, data.Length);
		}

		public byte[] ComputeHash(byte[] data, int offset, int count)
		{
			if (transform == null)
				transform = CreateTransform();
			else
				transform.Reset();
			transform.Process(data, offset, count);
			return transform.GetHash();
		}

		public void Dispose()
		{
			if (transform != null)
			{
				transform.Dispose();
				transform = null;
			}
		}

		public static byte[] ComputeHash(HashingAlgorithmId id, byte[] data)
		{
			return ComputeHash(id, data, 0, data.Length);
		}

		public static byte[] ComputeHash(HashingAlgorithmId id, byte[] data, int offset, int count)
		{
			using (HashingAlgorithm hash = new HashingAlgorithm(id))
			{
				return hash.ComputeHash(data, offset, count);
			}
		}

		/// <summary>
		/// The digest size in bytes, or null for an unknown id.
		/// </summary>
		public static int? GetDigestSize(HashingAlgorithmId id)
		{
			switch (id)
			{
				case HashingAlgorithmId.MD4:
				case HashingAlgorithmId.MD5:
					return 16;
				case HashingAlgorithmId.SHA1:
					return 20;
				case HashingAlgorithmId.SHA224:
					return 28;
				case HashingAlgorithmId.SHA256:
					return 32;
				case HashingAlgorithmId.SHA384:
					return 48;
				case HashingAlgorithmId.SHA512:
					return 64;
				default:
					return null;
			}
		}

		/// <summary>
		/// Creates a HashAlgorithm for the id.
		/// </summary>
		public static HashAlgorithm CreateHashAlgorithm(HashingAlgorithmId id, bool skipFipsCheck)
		{
			switch (id)
			{
				case HashingAlgorithmId.MD4:
					return new MD4Managed(skipFipsCheck);
				case HashingAlgorithmId.MD5:
					return new MD5Managed(skipFipsCheck);
				case HashingAlgorithmId.SHA1:
					return SHA1.Create();
				default:
					throw new CryptographicException(Strings.CryptoObjectInitFail);
			}
		}
	}
}
