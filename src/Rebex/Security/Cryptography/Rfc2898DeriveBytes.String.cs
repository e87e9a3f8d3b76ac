using System;
using System.Text;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// The constructors that take the password as a string (UTF-8) or make a random salt.
	/// </summary>
	public partial class Rfc2898DeriveBytes
	{
		public Rfc2898DeriveBytes(string password, byte[] salt, int iterations)
			: this(HashingAlgorithmId.SHA1, password, salt, iterations)
		{
		}

		internal Rfc2898DeriveBytes(HashingAlgorithmId hashingAlgorithmId, string password, int saltSize, int iterations)
			: this(hashingAlgorithmId, password, NewSalt(saltSize), iterations)
		{
		}

		internal Rfc2898DeriveBytes(HashingAlgorithmId hashingAlgorithmId, string password, byte[] salt, int iterations)
			: this(hashingAlgorithmId, password == null ? null : Encoding.UTF8.GetBytes(password), salt, iterations)
		{
		}

		private static byte[] NewSalt(int saltSize)
		{
			if (saltSize < 0)
				throw new ArgumentOutOfRangeException("saltSize");
			return CryptoHelper.GetRandomBytes(saltSize);
		}
	}
}
