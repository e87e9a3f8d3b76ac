using System.Security.Cryptography;
using Rebex.Security.Cryptography;

namespace pelletro
{
	/// <summary>
	/// A platform HashAlgorithm (SHA-1 here) used as a hash transform.
	/// </summary>
	internal sealed class HashAlgorithmTransform : IHashTransform
	{
		private static readonly byte[] Empty = new byte[0];

		private readonly HashAlgorithm hash;

		public HashAlgorithmTransform(HashAlgorithm hash)
		{
			this.hash = hash;
		}

		public void Reset()
		{
			hash.Initialize();
		}

		public void Process(byte[] buffer, int offset, int count)
		{
			hash.TransformBlock(buffer, offset, count, null, 0);
		}

		public byte[] GetHash()
		{
			hash.TransformFinalBlock(Empty, 0, 0);
			return hash.Hash;
		}

		public int HashSize
		{
			get { return hash.HashSize; }
		}

		public void Dispose()
		{
			hash.Clear();
		}
	}
}
