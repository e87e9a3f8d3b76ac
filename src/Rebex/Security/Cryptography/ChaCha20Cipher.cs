/*
 * Defines the shared base for ChaCha20 cipher objects and a static factory that builds them.
 * Callers get an instance from CreateChaCha20Cipher, then transform bytes through
 * TransformBytesInternal or get a 32-byte value through ComputeHashInternal or ComputeHashTo. The
 * public entry points check lengths and then hand off to protected abstract cores that subclasses
 * implement. The static helpers TransformBlock and ComputeHash create a cipher, use it once and
 * dispose it.
 */
using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	internal abstract class ChaCha20Cipher : IDisposable
	{
		public const int KeySize = 32;
		public const int LegacyNonceSize = 8;
		public const int NonceSize = 12;
		public const int NonceSizeInWords = 3;
		public const int IvSize = 16;

		public const int BlockSize = 64;

		public const int StateSize = 16;
		public const int StateSizeInBytes = 64;

		public const uint Const0 = 0x61707865;
		public const uint Const1 = 0x3320646e;
		public const uint Const2 = 0x79622d32;
		public const uint Const3 = 0x6b206574;

		public const string Avx2NotSupported = "Unable to create ChaCha20 cipher. Avx2 intrinsics are not supported on this platform.";
		public const string AdvSimdNotSupported = "Unable to create ChaCha20 cipher. Arm AdvSimd intrinsics are not supported on this platform.";

		public const string KeyNot32 = "Key must have 32 bytes.";
		public const string NonceNot12 = "Nonce must have 12 bytes.";

		public const string FipsNotSupported = "Algorithm not supported in FIPS-compliant mode.";

		/// <summary>
		/// Set only after Dispose(bool) returns; ThrowIfDisposed reads it.
		/// </summary>
		private bool disposed;

		public abstract int TransformBytesInternal(byte[] srcData, int srcOffset, int count, byte[] dstData, int dstOffset);

		protected ChaCha20Cipher()
		{
			this.disposed = false;
		}

		/// <summary>
		/// Both sizes default to 64 bytes; subclasses may override them.
		/// </summary>
		public virtual int KeystreamBlockSize => 64;

		public virtual int TransformBlockSize => 64;

		/// <summary>
		/// Computes the 32-byte hash value into a new buffer.
		/// </summary>
		public byte[] ComputeHashInternal()
		{
			byte[] output = new byte[KeySize];
			// IntPtr.Zero means no locked buffer is passed, which ComputeHashTo allows.
			ComputeHashTo(output, IntPtr.Zero);
			return output;
		}

		/// <summary>
		/// Computes the 32-byte hash value into <paramref name="output"/>.
		/// </summary>
		/// <param name="output">32 bytes.</param>
		/// <param name="locked">Optional (can be <see cref="IntPtr.Zero"/>).</param>
		public void ComputeHashTo(pelletro.ArrayView<byte> output, IntPtr locked)
		{
			// Only an output of exactly KeySize (32) bytes is accepted; any other length throws
			// before the core runs.
			if (output.Length != KeySize)
			{
				throw new ArgumentException(InternalExceptionMessages.StateNot16);
			}

			ComputeHashCore(output, locked);
		}

		/// <summary>
		/// Sets the 12-byte nonce and the initial block counter.
		/// </summary>
		/// <param name="nonce">12 bytes.</param>
		/// <param name="counter">The initial block counter.</param>
		public void SetNonce(byte[] nonce, int counter)
		{
			if (nonce == null)
			{
				throw new ArgumentNullException(InternalExceptionMessages.StateNull);
			}
			// Only a 12-byte nonce passes, so an 8-byte nonce of LegacyNonceSize is rejected here.
			if (nonce.Length != NonceSize)
			{
				throw new ArgumentException(InternalExceptionMessages.StateNot16);
			}

			SetNonceInternal(nonce, counter);
		}

		protected abstract void SetNonceInternal(byte[] nonce, int counter);

		protected abstract void ComputeHashCore(pelletro.ArrayView<byte> output, IntPtr locked);

		public void Dispose()
		{
			// A second call after a completed Dispose returns here, so the override's cleanup does
			// not run again.
			if (this.disposed)
			{
				return;
			}

			// The flag is set after the override, so if Dispose(true) throws, the object is not
			// marked disposed.
			Dispose(true);
			this.disposed = true;
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		public static byte[] TransformBlock(byte[] key, int counter, byte[] iv, byte[] srcData, ChaChaAlgorithm algorithm = ChaChaAlgorithm.Default)
		{
			// The output has the same length as the input, and the whole input is transformed from
			// offset 0, starting at the given counter.
			byte[] dstData = new byte[srcData.Length];
			using (ChaCha20Cipher cipher = CreateChaCha20Cipher(key, iv, counter, ChaChaAlgorithm.Default))
			{
				cipher.TransformBytesInternal(srcData, 0, srcData.Length, dstData, 0);
			}

			return dstData;
		}

		public static byte[] ComputeHash(byte[] key, byte[] iv, ChaChaAlgorithm algorithm = ChaChaAlgorithm.Default)
		{
			// Hashing always starts at block counter 0.
			using (ChaCha20Cipher cipher = CreateChaCha20Cipher(key, iv, 0, algorithm))
			{
				return cipher.ComputeHashInternal();
			}
		}

		public static ChaCha20Cipher CreateChaCha20Cipher(byte[] key, byte[] iv, int counter, ChaChaAlgorithm algorithm = ChaChaAlgorithm.Default)
		{
			switch (algorithm)
			{
				case ChaChaAlgorithm.ChaChaSoft:
				case ChaChaAlgorithm.Default:
					// Both ChaChaSoft and Default build the managed implementation.
					return new pelletro.ChaCha20Managed(key, iv, counter);
				case ChaChaAlgorithm.ChaChaIntel:
					// The Intel and Arm choices always throw and never build a cipher.
					throw new CryptographicException(InternalExceptionMessages.Avx2NotSupported);
				case ChaChaAlgorithm.ChaChaArm:
					throw new CryptographicException(InternalExceptionMessages.AdvSimdNotSupported);
				default:
					throw new ArgumentOutOfRangeException(InternalExceptionMessages.UnexpectedAlgorithm);
			}
		}

		/// <summary>
		/// Calls to this method are removed from builds without DEBUG defined, so the disposed
		/// check runs only in debug builds.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		protected void ThrowIfDisposed()
		{
			if (this.disposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
		}

		protected static void ValidateParameters(byte[] key, byte[] nonce)
		{
			// Every check sits behind FipsThrows.ENABLED; when it is false, the method returns
			// without checking anything.
			if (FipsThrows.ENABLED)
			{
				if (key == null)
				{
					throw new ArgumentNullException(Globals.Strings_Security.ParamCannotBeNull(nameof(key)));
				}
				if (nonce == null)
				{
					throw new ArgumentNullException(Globals.Strings_Security.ParamCannotBeNull(nameof(nonce)));
				}
				if (key.Length != KeySize)
				{
					throw new ArgumentException(InternalExceptionMessages.KeyNot32, nameof(key));
				}
				if (nonce.Length != NonceSize)
				{
					throw new ArgumentException(InternalExceptionMessages.NonceNot12, nameof(nonce));
				}
				// The FIPS-mode check runs after the null and length checks, so a 31-byte key
				// reports a length error first.
				if (CryptoHelper.UseFipsAlgorithmsOnly)
				{
					throw new CryptographicException(InternalExceptionMessages.FipsNotSupported);
				}
			}
		}

		protected static void TransformBytesToDestination(byte[] srcData, int srcOffset, int count, byte[] dstData, int dstOffset)
		{
			// Checks the source and destination ranges for count bytes; this method copies nothing
			// itself.
			pelletro.jagkb.CheckArrayRange(srcData, nameof(srcData), srcOffset, nameof(srcOffset), count, nameof(count));
			pelletro.jagkb.CheckArrayRange(dstData, dstOffset, count);
		}
	}
}
