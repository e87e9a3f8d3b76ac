using System;
using System.Security.Cryptography;
using Rebex;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// SHA-2 hash algorithm implementation.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Class implements SHA-256, SHA-384 and SHA-512 hash algorithms.
	/// </para>
	/// </remarks>
	public class SHA2Managed : HashAlgorithm
	{
		/// <summary>
		/// Set to null by Dispose, and every entry point checks it for null to detect use after
		/// disposal.
		/// </summary>
		private pelletro.SmallHash hash;
		private bool hashFinalized;

		internal SHA2Managed(HashingAlgorithmId algorithm)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
			hash = pelletro.SmallHash.Make(algorithm);

			// HashSize comes from the engine, so it reports 256, 384 or 512 bits depending on the
			// algorithm id.
			HashSizeValue = hash.HashSize;

			Initialize();
		}

		/// <summary>
		/// Creates the default implementation of the SHA-256 cryptographic hash algorithm.
		/// </summary>
		/// <returns>
		/// A cryptographic object.
		/// </returns>
		public static SHA2Managed Create()
		{
			// The base Create always gives the SHA-256 variant.
			return new SHA256Managed();
		}

		/// <summary>
		/// Initializes the object to a known state before hashing data.
		/// </summary>
		public override void Initialize()
		{
			if (hash == null)
				throw new ObjectDisposedException(null, pelletro.xatzl.cjyec);

			// Clearing the flag and resetting the engine lets one instance hash again after
			// HashFinal.
			hashFinalized = false;
			hash.Reset();
		}

		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			if (hash == null)
				throw new ObjectDisposedException(null, pelletro.xatzl.cjyec);
			// Data is rejected after HashFinal until Initialize is called.
			if (hashFinalized)
				throw new CryptographicException(pelletro.xatzl.cjyrk);

			hash.Process(array, ibStart, cbSize);
		}

		protected override byte[] HashFinal()
		{
			if (hash == null)
				throw new ObjectDisposedException(null, pelletro.xatzl.cjyec);

			hashFinalized = true;
			return hash.GetHash();
		}

		protected override void Dispose(bool disposing)
		{
			// The finalizer path leaves the engine alone.
			if (!disposing)
				return;

			var h = hash;
			if (h == null)
				return;

			// The field is cleared before the engine is disposed, so a second Dispose returns
			// early and later calls throw ObjectDisposedException.
			hash = null;

			h.Dispose();
		}
	}

	/// <summary>
	/// Provides a managed implementation of SHA-256.
	/// </summary>
	public class SHA256Managed : SHA2Managed
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SHA256Managed"/> class. 
		/// </summary>
		public SHA256Managed() : base(HashingAlgorithmId.SHA256)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
		}

		/// <summary>
		/// Creates the default implementation of the <see cref="SHA256Managed"/> cryptographic hash algorithm.
		/// </summary>
		/// <returns>
		/// A cryptographic object.
		/// </returns>
		public static new SHA256Managed Create()
		{
			return new SHA256Managed();
		}
	}

	/// <summary>
	/// Provides a managed implementation of SHA-384.
	/// </summary>
	public class SHA384Managed : SHA2Managed
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SHA384Managed"/> class. 
		/// </summary>
		public SHA384Managed() : base(HashingAlgorithmId.SHA384)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
		}

		/// <summary>
		/// Creates the default implementation of the <see cref="SHA384Managed"/> cryptographic hash algorithm.
		/// </summary>
		/// <returns>
		/// A cryptographic object.
		/// </returns>
		public static new SHA384Managed Create()
		{
			return new SHA384Managed();
		}
	}

	/// <summary>
	/// Provides a managed implementation of SHA-512.
	/// </summary>
	public class SHA512Managed : SHA2Managed
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SHA512Managed"/> class. 
		/// </summary>
		public SHA512Managed() : base(HashingAlgorithmId.SHA512)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
		}

		/// <summary>
		/// Creates the default implementation of the <see cref="SHA512Managed"/> cryptographic hash algorithm.
		/// </summary>
		/// <returns>
		/// A cryptographic object.
		/// </returns>
		public static new SHA512Managed Create()
		{
			return new SHA512Managed();
		}
	}
}
