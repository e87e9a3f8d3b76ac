using Rebex.Security.Cryptography;

namespace Rebex.IO
{
	/// <summary>
	/// Algorithms a <see cref="Checksum"/> can be computed with. Each value equals the
	/// <see cref="HashingAlgorithmId"/> it is computed by, as Checksum casts one to the other.
	/// </summary>
	public enum ChecksumAlgorithm
	{
		MD5 = (int)HashingAlgorithmId.MD5,
		SHA1 = (int)HashingAlgorithmId.SHA1,
		SHA256 = (int)HashingAlgorithmId.SHA256,
		SHA384 = (int)HashingAlgorithmId.SHA384,
		SHA512 = (int)HashingAlgorithmId.SHA512,
	}

	internal static class ChecksumAlgorithmExtensions
	{
		/// <summary>
		/// True when the value is one of the declared algorithms.
		/// </summary>
		internal static bool IsDefined(this ChecksumAlgorithm value)
		{
			return System.Enum.IsDefined(typeof(ChecksumAlgorithm), value);
		}
	}
}
