using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;

namespace pelletro
{
	/// <summary>
	/// Argon2 (RFC 9106, version 0x13), computed by the Argon2 generator of the
	/// BouncyCastle.Cryptography package.
	/// </summary>
	internal static class lkydd
	{
		/// <summary>
		/// Fills output with the Argon2 hash of message; key, salt and additional data may be
		/// null (left out).
		/// </summary>
		public static void klfrf(byte[] message, byte[] key, byte[] salt, byte[] additionalData, Argon2Configuration configuration, byte[] output)
		{
			Argon2Parameters parameters = new Argon2Parameters.Builder((int)configuration.Type)
				.WithVersion(Argon2Parameters.Version13)
				.WithIterations(configuration.Iterations)
				.WithMemoryAsKB(configuration.MemorySizeInKB)
				.WithParallelism(configuration.DegreeOfParallelism)
				.WithSecret(key)
				.WithSalt(salt)
				.WithAdditional(additionalData)
				.Build();
			Argon2BytesGenerator generator = new Argon2BytesGenerator();
			generator.Init(parameters);
			generator.GenerateBytes(message ?? new byte[0], output);
		}
	}
}
