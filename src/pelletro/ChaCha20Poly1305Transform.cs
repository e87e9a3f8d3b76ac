/*
 * Shared engine for ChaCha20-Poly1305 in both directions. SetIV and SetAdditionalData store their
 * inputs and mark the state stale. The next data call rebuilds that state in EnsureInitialized,
 * which re-nonces ChaCha20, derives a fresh 32-byte Poly1305 key from it and feeds the additional
 * data first. ProcessData runs the payload through the cipher and Poly1305, and betyf closes the
 * message with the two lengths before calling the subclass's OnFinish. The cipher and Poly1305
 * objects are built once and reused for later IVs.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;

namespace pelletro
{
	/// <summary>
	/// Base for ChaCha20 authenticated encryption with a Poly1305 authenticator (RFC 8439).
	/// Subclasses check or emit the 16-byte tag in OnFinish.
	/// </summary>
	internal abstract class ChaCha20Poly1305Transform : tukgr, IDisposable
	{
		public const int TagSize = 16;
		public const int PolyKeySize = 32;
		public const int NonceSize = 12;

		protected enum CipherDirection
		{
			Decrypt,
			Encrypt,
		}

		private const string FinalizedMessage = "Encryption has already been finalized";

		private readonly CipherDirection direction;

		private readonly byte[] key;
		private Poly1305Core ghash; // Poly1305 state
		private ChaCha20Cipher cipher;
		private byte[] additionalData; // Additional authenticated data
		/// <summary>
		/// Running count of payload bytes since the last reset; it becomes the second length in the
		/// closing Poly1305 block.
		/// </summary>
		private long dataLength;
		private byte[] iv;

		private bool needsReset; // Marks if block & authenticator state need to be reinitialized
		private ArrayView<byte> blockState;

		private readonly byte[] blockBuffer; // Block working memory

		private svatu blockBufferHandle;

		private bool disposed;

		/// <summary>
		/// Keeps a copy of the key; the 32-byte block buffer (the Poly1305 key made for each IV)
		/// comes from the shared pool and is pinned while the cipher writes it.
		/// </summary>
		protected ChaCha20Poly1305Transform(byte[] key, CipherDirection direction)
		{
			this.key = (byte[])key.Clone();
			this.direction = direction;
			blockBuffer = affeo<byte>.hevhs.uxpjx(PolyKeySize);
			blockState = ArrayViewFactory.FromRange(blockBuffer, 0, PolyKeySize);
			blockBufferHandle = (svatu)blockState;
		}

		public bool fashe
		{
			get { return true; }
		}

		public bool yptbw
		{
			get { return true; }
		}

		/// <summary>
		/// 64 bytes is one ChaCha20 keystream block.
		/// </summary>
		public int InputBlockSize
		{
			get { return 64; }
		}

		public int woxqi
		{
			get { return 64; }
		}

		public void Dispose()
		{
			Dispose(true);
		}

		public byte[] rvuuf()
		{
			return ghash.GetHash(); 
		}

		public void FinishTag(ArrayView<byte> tag)
		{
			ghash.Finish(tag);
		}

		/// <summary>
		/// When a reset is already pending, dataLength was zeroed by that earlier call, so repeated
		/// setter calls change nothing.
		/// </summary>
		public void RequestReset() // Marks if block & authenticator state need to be reinitialized and resets datalength
		{
			if (needsReset) return;
			dataLength = 0;
			needsReset = true;
		}

		public void SetAdditionalData(byte[] data)
		{
			additionalData = data;
			RequestReset();
		}

		/// <summary>
		/// The array is stored, not copied, and needsReset starts false. Because only RequestReset
		/// sets needsReset, this method or SetAdditionalData must run before the first data call.
		/// </summary>
		public void SetIV(byte[] iv)
		{
			if (iv == null) throw new ArgumentNullException("iv");
			if (iv.Length != 12) throw new ArgumentException("Only 96-bit IVs are supported", "iv");
			this.iv = iv;
			RequestReset();
		}

		public byte[] rpaxe(byte[] input, int offset, int count)
		{
			byte[] output = new byte[count];
			betyf(input, offset, count, output, 0);
			return output;
		}

		/// <summary>
		/// Treats the given bytes as the whole remaining message. Poly1305 then takes the AAD and
		/// payload lengths: 12 bytes of AAD and 114 of payload give ProcessBlock(12, 114).
		/// RequestReset forces a new key before the next message.
		/// </summary>
		public int betyf(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			int processed = ProcessData(input, inputOffset, count, output, outputOffset);

			ulong aadLength = (ulong) (additionalData == null ? 0 : additionalData.Length);
			ghash.ProcessBlock(aadLength, (ulong) dataLength);
			RequestReset();

			// OnFinish runs last, so the subclass sees Poly1305 with the length block already
			// included.
			OnFinish();

			return processed;
		}

		protected virtual void OnFinish()
		{
		}
		/// <summary>
		/// The disposed flag makes repeated calls harmless. The key copy and the pooled block
		/// buffer are wiped, and lcgyf is called on the handle before the buffer is cleared and
		/// returned through pqzta.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(2288)) return;

			if (!disposing) return;
			if (disposed) return;
			disposed = true;

			if (key != null)
				Array.Clear(key, 0, key.Length);
			if (blockBuffer != null)
			{
				blockBufferHandle.lcgyf();
				Array.Clear(blockBuffer, 0, blockBuffer.Length);
				affeo<byte>.hevhs.pqzta(blockBuffer);
			}

			if (cipher != null)
				cipher.Dispose();
			if (ghash != null)
				((IDisposable)ghash).Dispose();
		}

		protected void EnsureInitialized() // Reinitialize block & authenticator state 
		{
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(2292)) return;

			if (!needsReset) return;

			// Both paths pass 0 as the counter argument; later messages reuse the cipher with a
			// new nonce instead of building another one.
			if (cipher == null)
				cipher = ChaCha20Cipher.CreateChaCha20Cipher(key, iv, 0, ChaChaAlgorithm.Default);
			else
				cipher.SetNonce(iv, 0);
			ArrayView<byte> block = blockState;
			// The block written here under the new nonce becomes the one-time Poly1305 key, so
			// each IV gets its own authenticator key.
			cipher.ComputeHashTo(block, blockBufferHandle.ajreh());

			if (ghash == null)
				ghash = Poly1305Core.Create(block);
			else
				ghash.UpdateKey(block);

			// Additional data must enter Poly1305 before any payload.
			if (additionalData != null)
				ghash.Process(additionalData, 0, additionalData.Length, true);

			needsReset = false;
		}

		[Conditional("DEBUG")]
		protected void ThrowIfDisposed()
		{
			if (disposed) throw new ObjectDisposedException(FinalizedMessage);
		}

		private int ProcessData(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			int processed = 0;
			if (!eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(2296))
			{
				EnsureInitialized();
				// Poly1305 takes ciphertext in both directions. When decrypting, it reads the
				// input before the cipher overwrites any overlapping output; when encrypting, it
				// reads the output afterwards.
				switch (direction)
				{
					case CipherDirection.Decrypt:
						ghash.Process(input, inputOffset, count, true);
						processed = cipher.TransformBytesInternal(input, inputOffset, count, output, outputOffset);
						break;
					case CipherDirection.Encrypt:
						processed = cipher.TransformBytesInternal(input, inputOffset, count, output, outputOffset);
						ghash.Process(output, outputOffset, count, true);
						break;
					default:
						throw new NotSupportedException();
				}
			}
			// checked makes an overflowing total throw OverflowException instead of wrapping into
			// a wrong length block.
			dataLength = checked(dataLength + count);
			return processed;
		}
	}
}
