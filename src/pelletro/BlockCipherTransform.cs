/*
 * Wraps a single-block cipher object in the ICryptoTransform contract, adding CBC chaining (or
 * independent per-block processing for any other mode) and PKCS7 or zero padding. TransformBlock
 * checks its arguments, copies input into the output buffer and hands it to ProcessBlocks, which
 * encrypts or decrypts in place and carries the chaining value in feedbackBlock across calls.
 * TransformFinalBlock pads and encrypts the tail, or, when decrypting, joins any held-back
 * ciphertext block with the last input, decrypts it and checks and strips PKCS7 padding. A
 * decrypting sequence must end with TransformFinalBlock so the held block is released and
 * hasHeldBlock is cleared.
 */
using System;
using System.Security.Cryptography;

namespace pelletro
{
	internal class BlockCipherTransform : ICryptoTransform, IDisposable
	{
		/// <summary>
		/// Ciphertext of the block being decrypted in CBC, saved before the in-place decrypt
		/// overwrites it, then swapped with feedbackBlock so neither array is reallocated.
		/// </summary>
		private byte[] savedBlock;

		/// <summary>
		/// CBC chaining value: the IV at first, then the last ciphertext block produced or
		/// consumed; it persists across TransformBlock calls.
		/// </summary>
		private byte[] feedbackBlock;

		private readonly PaddingMode padding;

		private readonly CipherMode mode;

		private readonly int blockSize;

		private readonly virhz cipher;

		private readonly bool encrypting;

		/// <summary>
		/// Last ciphertext block of the previous TransformBlock call, kept back during PKCS7
		/// decryption because it may carry padding; null for every other configuration, which is
		/// how TransformBlock picks its simple path.
		/// </summary>
		private byte[] heldBlock;

		private byte[] spareBlock;

		/// <summary>
		/// True once heldBlock contains data not yet written out; cleared only by
		/// TransformFinalBlock.
		/// </summary>
		private bool hasHeldBlock;

		/// <summary>
		/// The block size is the IV length. A decryptor that removes PKCS7 padding holds back the
		/// last block of each TransformBlock call until it knows whether more data follows.
		/// </summary>
		public BlockCipherTransform(virhz cipher, byte[] iv, CipherMode mode, PaddingMode padding, bool encrypting)
		{
			this.cipher = cipher;
			this.mode = mode;
			this.padding = padding;
			this.encrypting = encrypting;
			blockSize = iv.Length;
			// Cloned so chaining updates never modify the caller's IV array.
			feedbackBlock = (byte[])iv.Clone();
			savedBlock = new byte[blockSize];
			if (!encrypting && padding == PaddingMode.PKCS7)
			{
				heldBlock = new byte[blockSize];
				spareBlock = new byte[blockSize];
			}
		}

		public bool CanReuseTransform => true;

		public bool CanTransformMultipleBlocks => true;

		public int InputBlockSize => blockSize;

		public int OutputBlockSize => blockSize;

		public int TransformBlock(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			if (!eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(2328))
			{
				if (input == null)
				{
					throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26850));
				}
				if (output == null)
				{
					throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27078));
				}
				if (inputOffset > input.Length)
				{
					throw new ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(93990));
				}
				if (inputOffset < 0)
				{
					throw ArgumentErrors.OutOfRange(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(94088), inputOffset, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(93990));
				}
				if (count < 0 || inputOffset + count > input.Length)
				{
					throw new ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(94114), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13822));
				}
				if (outputOffset < 0)
				{
					throw new CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(94198));
				}
				if (outputOffset > output.Length)
				{
					throw new CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(94198));
				}
				if (outputOffset + count > output.Length)
				{
					throw new CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(94298));
				}
				// Only whole, non-empty runs of blocks are accepted here; partial tails belong to
				// TransformFinalBlock.
				if (count % blockSize != 0 || count <= 0)
				{
					throw new CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(94354));
				}
				if (input != output)
				{
					Array.Copy(input, inputOffset, output, outputOffset, count);
				}
				// Encryption, and decryption without PKCS7, need no held block and process every
				// input block at once.
				if (encrypting || heldBlock == null)
				{
					if (input != output)
					{
						Array.Copy(input, inputOffset, output, outputOffset, count);
					}
					count = ProcessBlocks(output, outputOffset, count);
					return count;
				}
				if (!hasHeldBlock)
				{
					// First decrypting call: the last input block goes into heldBlock and only the
					// blocks before it are decrypted, so a one-block call returns 0. Example: 48
					// bytes with blockSize 16 yields 32 decrypted bytes.
					Array.Copy(input, inputOffset + count - blockSize, heldBlock, 0, blockSize);
					count -= blockSize;
					hasHeldBlock = true;
					if (count == 0)
					{
						return 0;
					}
					if (input != output)
					{
						Array.Copy(input, inputOffset, output, outputOffset, count);
					}
					count = ProcessBlocks(output, outputOffset, count);
					return count;
				}
				// Later calls: the new last block is parked in spareBlock, the earlier held block
				// is written first and the rest of the input follows it, so the output length
				// still equals count.
				Array.Copy(input, inputOffset + count - blockSize, spareBlock, 0, blockSize);
			}
			Array.Copy(input, inputOffset, output, outputOffset + blockSize, count - blockSize);
			Array.Copy(heldBlock, 0, output, outputOffset, blockSize);
			// Swapping rather than copying makes the parked block the held one and reuses the old
			// buffer as the next spare.
			byte[] array = heldBlock;
			heldBlock = spareBlock;
			spareBlock = array;
			count = ProcessBlocks(output, outputOffset, count);
			return count;
		}

		/// <summary>
		/// Encrypts or decrypts length bytes of buffer in place, block by block, and returns the
		/// length it was given.
		/// </summary>
		private int ProcessBlocks(byte[] buffer, int offset, int length)
		{
			byte[] target = null;
			int targetOffset = 0;
			int processed = 0;
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(2332))
			{
				length -= blockSize;
			}
			else
			{
				target = buffer;
				targetOffset = offset;
				processed = length;
				if (encrypting)
				{
					// CBC XORs the plaintext into the chaining value, encrypts that, and keeps the
					// ciphertext as the next chaining value; any other mode encrypts each block on
					// its own.
					while (length > 0)
					{
						if (mode == CipherMode.CBC)
						{
							for (int i = 0; i < blockSize; i++)
							{
								feedbackBlock[i] ^= buffer[offset + i];
							}
							cipher.fljbs(feedbackBlock, 0, target, targetOffset);
						}
						else
						{
							cipher.fljbs(buffer, offset, target, targetOffset);
						}
						offset += blockSize;
						if (mode == CipherMode.CBC)
						{
							Array.Copy(target, targetOffset, feedbackBlock, 0, blockSize);
						}
						targetOffset += blockSize;
						length -= blockSize;
					}
					return processed;
				}
			}
			while (length >= blockSize)
			{
				if (mode == CipherMode.CBC)
				{
					// The in-place decrypt overwrites the ciphertext, so it is saved first to
					// become the next chaining value.
					Array.Copy(buffer, offset, savedBlock, 0, blockSize);
				}
				cipher.fcrlu(buffer, offset, target, targetOffset);
				if (mode == CipherMode.CBC)
				{
					for (int i = 0; i < blockSize; i++)
					{
						target[targetOffset + i] ^= feedbackBlock[i];
					}
					// After the swap feedbackBlock holds this block's ciphertext and savedBlock is
					// free for the next block.
					byte[] swap = savedBlock;
					savedBlock = feedbackBlock;
					feedbackBlock = swap;
				}
				targetOffset += blockSize;
				offset += blockSize;
				length -= blockSize;
			}
			return processed;
		}

		public byte[] TransformFinalBlock(byte[] input, int inputOffset, int count)
		{
			if (!eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(2336))
			{
				if (input == null)
				{
					throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26850));
				}
				if (inputOffset > input.Length)
				{
					throw new ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(93990));
				}
				if (inputOffset < 0)
				{
					throw ArgumentErrors.OutOfRange(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(94088), inputOffset, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(93990));
				}
				if (count < 0 || inputOffset + count > input.Length)
				{
					throw new ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(94114), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13822));
				}
				if (encrypting)
				{
					byte[] array;
					byte padByte;
					switch (padding)
					{
					case PaddingMode.PKCS7:
						// Rounds up to the next multiple of blockSize, always adding at least one
						// byte; this bit trick needs blockSize to be a power of two. With
						// blockSize 16, count 5 gives 16 bytes padded with 11, and count 16 gives
						// 32 bytes padded with 16.
						array = new byte[(count | blockSize - 1) + 1];
						padByte = (byte)(array.Length - count);
						break;
					case PaddingMode.Zeros:
						if (count == 0)
						{
							return new byte[0];
						}
						// Rounds up without adding a block when already aligned: with blockSize
						// 16, count 16 stays 16 and count 17 becomes 32.
						array = new byte[(count - 1 | blockSize - 1) + 1];
						padByte = 0;
						break;
					default:
						// Without padding the input must already be whole blocks.
						if (count % blockSize != 0)
						{
							throw new CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(94354));
						}
						if (count == 0)
						{
							return new byte[0];
						}
						array = new byte[count];
						padByte = 0;
						break;
					}
					Array.Copy(input, inputOffset, array, 0, count);
					for (int i = count; i < array.Length; i++)
					{
						array[i] = padByte;
					}
					byte[] array2 = new byte[array.Length];
					// Goes through TransformBlock so chaining continues from earlier calls.
					TransformBlock(array, 0, array.Length, array2, 0);
					return array2;
				}
				// Nothing held and nothing given: PKCS7 needs at least one block carrying padding,
				// so it fails, while other paddings return an empty array.
				if (count == 0 && !hasHeldBlock)
				{
					if (padding == PaddingMode.PKCS7)
					{
						throw new CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(92720));
					}
					return new byte[0];
				}
			}
			if (count % blockSize != 0 || count < 0)
			{
				throw new CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(94354));
			}
			byte[] array3;
			if (!hasHeldBlock)
			{
				array3 = new byte[count];
				Array.Copy(input, inputOffset, array3, 0, count);
			}
			else
			{
				// The held block goes in front of the last input, and hasHeldBlock is cleared so
				// the transform can start another message.
				array3 = new byte[count + blockSize];
				Array.Copy(heldBlock, 0, array3, 0, blockSize);
				Array.Copy(input, inputOffset, array3, blockSize, count);
				count += blockSize;
				hasHeldBlock = false;
			}
			ProcessBlocks(array3, 0, count);
			if (padding != PaddingMode.PKCS7)
			{
				return array3;
			}
			// The last decrypted byte gives the pad length, and each of the padLength-1 bytes
			// before it must equal it. Example: 16 bytes ending in 4 checks positions 14, 13 and
			// 12 and returns the first 12 bytes.
			int padLength = array3[count - 1];
			if (count < padLength || padLength == 0)
			{
				throw new CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(94444));
			}
			count--;
			for (int j = 1; j < padLength; j++)
			{
				count--;
				if (array3[count] != padLength)
				{
					throw new CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(94444));
				}
			}
			byte[] array4 = new byte[count];
			Array.Copy(array3, 0, array4, 0, count);
			return array4;
		}

		public void Dispose()
		{
		}
	}
}
