/*
 * Implements the RC4 stream cipher as an ICryptoTransform working byte by byte. The constructor
 * copies the key and builds the initial permutation through ResetState; TransformBlock advances
 * the keystream and XORs it with the input, with indexI, indexJ and state carried between calls so
 * consecutive calls form one continuous keystream. TransformFinalBlock transforms the remaining
 * bytes into a new array and then resets the permutation, so the next message restarts the
 * keystream from the key. Encryption and decryption are the same operation.
 */
using System;
using System.Security.Cryptography;

namespace pelletro
{
	internal class Rc4Transform : ICryptoTransform, IDisposable
	{
		/// <summary>
		/// Permutation of 0..255 that is both the key schedule's output and the keystream
		/// generator's state.
		/// </summary>
		private byte[] state;

		private int indexI;

		private int indexJ;

		private byte[] keyBytes;

		public bool CanReuseTransform => true;

		public bool CanTransformMultipleBlocks => true;

		public int InputBlockSize => 1;

		public int OutputBlockSize => 1;

		public Rc4Transform(byte[] key)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
			// Kept so ResetState can rebuild the permutation after each final block.
			keyBytes = (byte[])key.Clone();
			state = new byte[256];
			ResetState();
		}

		private void ResetState()
		{
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(2300))
			{
				indexI = 0;
				indexJ = 0;
				for (int i = 0; i < 256; i++)
				{
					state[i] = (byte)i;
				}
				// Key scheduling swaps each entry with one picked by the running sum of key byte,
				// entry and previous index mod 256; the key repeats cyclically, and an empty key
				// makes the modulo throw DivideByZeroException.
				int j = 0;
				for (int i = 0; i < 256; i++)
				{
					j = keyBytes[i % keyBytes.Length] + state[i] + j & 0xFF;
					byte swap = state[i];
					state[i] = state[j];
					state[j] = swap;
				}
			}
		}

		public int TransformBlock(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			if (!eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(2304))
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
				// Returning here keeps the do-while below from touching a byte when count is zero.
				if (count == 0)
				{
					return count;
				}
			}
			int position = 0;
			do
			{
				// Each keystream step advances i, adds state[i] to j, swaps the two entries, and
				// uses the entry at their sum mod 256 as the keystream byte.
				indexI = indexI + 1 & 0xFF;
				indexJ = state[indexI] + indexJ & 0xFF;
				byte swap = state[indexI];
				state[indexI] = state[indexJ];
				state[indexJ] = swap;
				int keyIndex = state[indexI] + state[indexJ] & 0xFF;
				output[outputOffset + position] = (byte)(input[inputOffset + position] ^ state[keyIndex]);
				position++;
			}
			while (position < count);
			return count;
		}

		public byte[] TransformFinalBlock(byte[] input, int inputOffset, int count)
		{
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(2308))
			{
				throw new ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(94114), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13822));
			}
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
			byte[] array = new byte[count];
			TransformBlock(input, inputOffset, count, array, 0);
			// Reset after output so later calls start a fresh keystream rather than continuing
			// this one.
			ResetState();
			return array;
		}

		public void Dispose()
		{
		}
	}
}
