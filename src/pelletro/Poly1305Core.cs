/*
 * Abstract base that presents a Poly1305 one-time authenticator both as a KeyedHashAlgorithm and
 * as an IHashTransform. Each public method forwards to a protected abstract Core method that a
 * subclass supplies, and Create always returns the managed implementation for the given key.
 */
using System;
using System.Diagnostics;
using Rebex;
using Rebex.Security.Cryptography;

namespace pelletro
{
	internal abstract class Poly1305Core : KeyedHashAlgorithm, IHashTransform, IDisposable
	{
		public const int KeyLength = 32;

		public const int BlockLength = 16;

		public const int TagLength = 16;

		public const int BlockLengthMask = 15;

		public const int ChunkLength = 16;

		public const int LimbCount = 2;

		/// <summary>
		/// The three limbs make p = 3·2^128 + (2^64 − 1)·2^64 + (2^64 − 5) = 2^130 − 5, low limb
		/// first.
		/// </summary>
		public const ulong PrimeLow = 18446744073709551611uL;

		public const ulong PrimeMiddle = ulong.MaxValue;

		public const ulong PrimeHigh = 3uL;

		/// <summary>
		/// Clamp masks that are ANDed with the first two key words to form r.
		/// </summary>
		public const ulong ClampLow = 1152921487695413247uL;

		public const ulong ClampHigh = 1152921487695413244uL;

		public const string KeyLengthMessage = "Key must have 32 bytes";

		private bool disposed;

		public abstract bool IsFinished
		{
			get;
		}

		public abstract byte[] GetHash();

		public abstract void Reset();

		protected abstract void UpdateKeyCore(ArrayView<byte> key);

		protected abstract void ProcessBlockCore(ulong low, ulong high);

		protected abstract void ProcessCore(byte[] buffer, int offset, int count, bool isFinal);

		protected abstract void FinishCore(ArrayView<byte> output);

		protected Poly1305Core()
		{
			disposed = false;
		}

		public void Process(byte[] buffer, int offset, int count)
		{
			Process(buffer, offset, count, false);
		}

		public void ProcessBlock(ulong low, ulong high)
		{
			ProcessBlockCore(low, high);
		}

		/// <summary>
		/// isFinal is passed straight to ProcessCore; the three-argument overload always passes
		/// false.
		/// </summary>
		public void Process(byte[] buffer, int offset, int count, bool isFinal)
		{
			jagkb.CheckArrayRange(buffer, offset, count);
			ProcessCore(buffer, offset, count, isFinal);
		}

		public virtual void Finish(ArrayView<byte> output)
		{
			FinishCore(output);
		}

		public void UpdateKey(ArrayView<byte> key)
		{
			UpdateKeyCore(key);
		}

		public override int InputBlockSize
		{
			get
			{
				return 16;
			}
		}

		public static Poly1305Core Create(ArrayView<byte> key)
		{
			return new Poly1305Managed(key);
		}

		protected override void Dispose(bool disposing)
		{
			disposed = true;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Conditional on DEBUG, so calls to this check are dropped from other builds.
		/// </summary>
		[Conditional("DEBUG")]
		protected void EnsureNotDisposed()
		{
			if (disposed)
			{
				throw new ObjectDisposedException("Poly1305Core");
			}
		}
	}
}
