/*
 * Hashes data block by block, with a shared core for buffering and padding and a SHA-256/SHA-224
 * subclass for the compression. Process adds the input length in bits to low and high, hands each
 * full block to coreTransform and keeps any tail in the buffer. GetHash pads that tail with 0x80,
 * zeros and the big-endian bit count, runs the last transform and asks the subclass for the
 * digest. Make picks the subclass for an algorithm id. GetHash does not reset, so hashing another
 * message calls for Reset, which Dispose also runs.
 */
using System;
using Rebex.Security.Cryptography;

namespace pelletro
{
	abstract class SmallHash : IHashTransform, IDisposable
	{
		/// <summary>
		/// Holds a partial block between calls; used counts its filled bytes and stays below
		/// blockSize.
		/// </summary>
		private byte[] buffer;
		private int used;
		/// <summary>
		/// With low, forms the message length in bits; high is only written out when counterSize is
		/// 16.
		/// </summary>
		private ulong high;
		private ulong low;
		public abstract int HashSize
		{
			get;
		}
		protected abstract int blockSize
		{
			get;
		}

		protected abstract int counterSize
		{
			get;
		}

		protected abstract void coreTransform(byte[] block, int pos);

		protected abstract byte[] getFinalHash();

		protected SmallHash ()
		{
			// This reads the abstract blockSize before any subclass constructor body has run, so
			// overrides must not depend on fields set there.
			buffer = new byte[blockSize];
		}

		public static SmallHash Make (HashingAlgorithmId id)
		{
			// SHA224 and SHA256 share Sha256 and differ only by its fullSize flag; an unlisted id
			// throws.
			switch (id) {
			case HashingAlgorithmId.SHA224:
				return new Sha256(false);
			case HashingAlgorithmId.SHA256:
				return new Sha256(true);
			case HashingAlgorithmId.SHA384:
				return new SHA384 (false);
			case HashingAlgorithmId.SHA512:
				return new SHA384 (true);
			default:
				throw new System.Security.Cryptography.CryptographicException (Strings.CryptoObjectInitFail);
			}
			
		}

		// compute or update partial hash
		public void Process(byte[] buffer, int offset, int count)
		{
			// Adding can wrap low, which shows as low ending below the amount added. An 8-byte
			// counter has no high word, so a wrap throws, as does wrapping high.
			long bits = ((long)count) * 8;
			low += (ulong)bits;
			if (low < (ulong)bits) {
				if (counterSize == 8 || high == ulong.MaxValue)
					throw new InvalidOperationException (Strings.BlockSizeTooLarge);
				high++;
			}

			// process buffer
			// first, finish the current buffer (if any)
			if (used > 0 && used + count >= blockSize) {
				int n = blockSize - used;
				Buffer.BlockCopy(buffer, offset, this.buffer, used, n);
				offset += n;
				count -= n;
				coreTransform(this.buffer, 0);
				used = 0;
			}

			// while we're able to process block-sized pieces run the transformation
			while (count > 0) {
				if (count >= blockSize) {
					coreTransform(buffer, offset);
					offset += blockSize;
					count -= blockSize;
				}
				else {
					// if there's a remainder, save it for later
					Buffer.BlockCopy(buffer, offset, this.buffer, used, count);
					used += count;
					count = 0;
				}
			}
		}

		// compute final hash
		public byte[] GetHash ()
		{
			// final transformation is ready,
			// fill padding (with 0x80 and sizes)
			buffer[used++] = 0x80;
			int n = blockSize;
			// The length takes the last counterSize bytes. With blockSize 64 and counterSize 8,
			// used 56 after the 0x80 byte still fits; 57 does not, so that block is zero-filled
			// and transformed, and a fresh zeroed block receives the length.
			if (used <= n - counterSize) {
				Array.Clear (buffer, used, n - counterSize - used);
			} else {
				// or process one more buffer
				Array.Clear (buffer, used, n - used);
				coreTransform(buffer, 0);
				used = 0;
				Array.Clear (buffer, used, n - counterSize - used);
			}
			// Only a 16-byte counter writes high, in the 8 bytes before low.
			if (counterSize == 16) {
				if (high == 0)
					Array.Clear (buffer, n - 16, 8);
				else
					WriteUInt64 (buffer, n - 16, high);
			}

			// write the low bits here
			WriteUInt64 (buffer, n - 8, low);
			// we've got our last block
			coreTransform(buffer, 0);

			// finished
			return getFinalHash();
		}

		// Write 32-bit value to a buffer in a big-endian manner
		internal void WriteUInt32(byte[] buffer, int index, uint value)
		{
			buffer[index++] = (byte)(value >> 24);
			buffer[index++] = (byte)(value >> 16);
			buffer[index++] = (byte)(value >> 8);
			buffer[index] = (byte)(value);
		}

		// Write 64-bit value to a buffer in a big-endian manner
		internal void WriteUInt64(byte[] buffer, int index, ulong value)
		{
			buffer[index++] = (byte)(value >> 56);
			buffer[index++] = (byte)(value >> 48);
			buffer[index++] = (byte)(value >> 40);
			buffer[index++] = (byte)(value >> 32);
			buffer[index++] = (byte)(value >> 24);
			buffer[index++] = (byte)(value >> 16);
			buffer[index++] = (byte)(value >> 8);
			buffer[index] = (byte)(value);
		}

		// invalidate everything so we can use the state again
		public virtual void Reset ()
		{
			// Clearing the buffer leaves no message bytes behind after Reset or Dispose.
			used = 0;
			high = 0;
			low = 0;
			Array.Clear (buffer, 0, buffer.Length);
		}

		public void Dispose()
		{
			Reset ();
		}
	}

	
	class Sha256 : SmallHash
	{
		/// <summary>
		/// Round constants, one per round, shared by all instances and filled by the static
		/// constructor.
		/// </summary>
		static uint[] K;

		uint h0;
		uint h1;
		uint h2;
		uint h3;
		uint h4;
		uint h5;
		uint h6;
		uint h7;

		uint[] w;

		/// <summary>
		/// False selects the SHA-224 starting values and drops h7 from the output.
		/// </summary>
		bool isSha256;
		int hashLen;

		public override int HashSize { get { return hashLen; } }
		protected override int blockSize { get { return 64; } }
		protected override int counterSize { get { return 8; } }

		protected override byte[] getFinalHash()
		{
			// retrieve the hash
			byte[] result = new byte[HashSize / 8];
			// The digest is the state words written big-endian: 28 bytes from h0 to h6 for
			// SHA-224, or 32 bytes including h7 for SHA-256.
			WriteUInt32 (result, 0, h0);
			WriteUInt32 (result, 4, h1);
			WriteUInt32 (result, 8, h2);
			WriteUInt32 (result, 12, h3);
			WriteUInt32 (result, 16, h4);
			WriteUInt32 (result, 20, h5);
			WriteUInt32 (result, 24, h6);
			if (isSha256)
				WriteUInt32 (result, 28, h7);
			return result;
		}


		public Sha256 (bool fullSize)
		{
			isSha256 = fullSize;
			hashLen = fullSize ? 256 : 224;
			w = new uint[64];
			Reset ();
		}

		uint ReadWord (byte[] buffer, ref int index)
		{
			// Reads four bytes as a big-endian word and advances index past them.
			return ((uint)(buffer[index++] << 24)) |
				((uint)(buffer[index++] << 16)) |
				((uint)(buffer[index++] << 8)) |
				buffer[index++];
		}

		public override void Reset ()
		{
			base.Reset ();
			// Also clears the schedule so no words from the last block remain.
			Array.Clear (w, 0, w.Length);
			if (isSha256) {
				h0 = 0x6a09e667;
				h1 = 0xbb67ae85;
				h2 = 0x3c6ef372;
				h3 = 0xa54ff53a;
				h4 = 0x510e527f;
				h5 = 0x9b05688c;
				h6 = 0x1f83d9ab;
				h7 = 0x5be0cd19;
			}
			else {
				h0 = 0xc1059ed8;
				h1 = 0x367cd507;
				h2 = 0x3070dd17;
				h3 = 0xf70e5939;
				h4 = 0xffc00b31;
				h5 = 0x68581511;
				h6 = 0x64f98fa7;
				h7 = 0xbefa4fa4;
			}
		}

		protected override void coreTransform(byte[] block, int pos)
		{
			// Read the 16 words of the block
			// and expand the remaining 48 words, i = 16 to 63
			for (int skipped = 0; skipped < 16; skipped++)
				w[skipped] = ReadWord (block, ref pos);

			// The first 16 words come from the 64 bytes at pos; each later word mixes earlier ones
			// through rotations written as paired shifts, so x >> 17 | x << 15 rotates x right by
			// 17.
			for (int i = 16; i < 64; ++i) {
				uint x = w[i - 2];
				uint y = w[i - 15];
				w[i] = ((x >> 17 | x << 15) ^ (x >> 19 | x << 13) ^ (x >> 10)) + w[i - 7] +
					((y >> 7 | y << 25) ^ (y >> 18 | y << 14) ^ (y >> 3)) + w[i - 16];
			}

			// perform actual compression
			uint a = h0;
			uint b = h1;
			uint c = h2;
			uint d = h3;
			uint e = h4;
			uint f = h5;
			uint g = h6;
			uint h = h7;

			// Eight passes of eight rounds give 64 rounds. Rather than shifting the working
			// variables after each round, each round writes different ones, so after eight rounds
			// the roles are back in place.
			for (int i = 0; i < 64; i += 8) {
				uint temp = h + ((e >> 6 | e << 26) ^ (e >> 11 | e << 21) ^ (e >> 25 | e << 7)) + (e & f ^ ~e & g) + K[i] + w[i];
				d = d + temp;
				h = temp + ((a >> 2 | a << 30) ^ (a >> 13 | a << 19) ^ (a >> 22 | a << 10)) + (a & b | a & c | b & c);

				temp = g + ((d >> 6 | d << 26) ^ (d >> 11 | d << 21) ^ (d >> 25 | d << 7)) + (d & e ^ ~d & f) + K[i + 1] + w[i + 1];
				c = c + temp;
				g = temp + ((h >> 2 | h << 30) ^ (h >> 13 | h << 19) ^ (h >> 22 | h << 10)) + (h & a | h & b | a & b);

				temp = f + ((c >> 6 | c << 26) ^ (c >> 11 | c << 21) ^ (c >> 25 | c << 7)) + (c & d ^ ~c & e) + K[i + 2] + w[i + 2];
				b = b + temp;
				f = temp + ((g >> 2 | g << 30) ^ (g >> 13 | g << 19) ^ (g >> 22 | g << 10)) + (g & h | g & a | h & a);

				temp = e + ((b >> 6 | b << 26) ^ (b >> 11 | b << 21) ^ (b >> 25 | b << 7)) + (b & c ^ ~b & d) + K[i + 3] + w[i + 3];
				a = a + temp;
				e = temp + ((f >> 2 | f << 30) ^ (f >> 13 | f << 19) ^ (f >> 22 | f << 10)) + (f & g | f & h | g & h);

				temp = d + ((a >> 6 | a << 26) ^ (a >> 11 | a << 21) ^ (a >> 25 | a << 7)) + (a & b ^ ~a & c) + K[i + 4] + w[i + 4];
				h = h + temp;
				d = temp + ((e >> 2 | e << 30) ^ (e >> 13 | e << 19) ^ (e >> 22 | e << 10)) + (e & f | e & g | f & g);

				temp = c + ((h >> 6 | h << 26) ^ (h >> 11 | h << 21) ^ (h >> 25 | h << 7)) + (h & a ^ ~h & b) + K[i + 5] + w[i + 5];
				g = g + temp;
				c = temp + ((d >> 2 | d << 30) ^ (d >> 13 | d << 19) ^ (d >> 22 | d << 10)) + (d & e | d & f | e & f);

				temp = b + ((g >> 6 | g << 26) ^ (g >> 11 | g << 21) ^ (g >> 25 | g << 7)) + (g & h ^ ~g & a) + K[i + 6] + w[i + 6];
				f = f + temp;
				b = temp + ((c >> 2 | c << 30) ^ (c >> 13 | c << 19) ^ (c >> 22 | c << 10)) + (c & d | c & e | d & e);

				temp = a + ((f >> 6 | f << 26) ^ (f >> 11 | f << 21) ^ (f >> 25 | f << 7)) + (f & g ^ ~f & h) + K[i + 7] + w[i + 7];
				e = e + temp;
				a = temp + ((b >> 2 | b << 30) ^ (b >> 13 | b << 19) ^ (b >> 22 | b << 10)) + (b & c | b & d | c & d);
			}

			// The compressed values are added into the chaining state with 32-bit wraparound.
			h0 = a + h0;
			h1 = b + h1;
			h2 = c + h2;
			h3 = d + h3;
			h4 = e + h4;
			h5 = f + h5;
			h6 = g + h6;
			h7 = h + h7;
		}

		static Sha256()
		{
			K = new uint[] {
				0x428a2f98, 0x71374491, 0xb5c0fbcf, 0xe9b5dba5, 0x3956c25b, 0x59f111f1, 0x923f82a4,
				0xab1c5ed5, 0xd807aa98, 0x12835b01, 0x243185be, 0x550c7dc3, 0x72be5d74, 0x80deb1fe,
				0x9bdc06a7, 0xc19bf174, 0xe49b69c1, 0xefbe4786, 0x0fc19dc6, 0x240ca1cc, 0x2de92c6f,
				0x4a7484aa, 0x5cb0a9dc, 0x76f988da, 0x983e5152, 0xa831c66d, 0xb00327c8, 0xbf597fc7,
				0xc6e00bf3, 0xd5a79147, 0x06ca6351, 0x14292967, 0x27b70a85, 0x2e1b2138, 0x4d2c6dfc,
				0x53380d13, 0x650a7354, 0x766a0abb, 0x81c2c92e, 0x92722c85, 0xa2bfe8a1, 0xa81a664b,
				0xc24b8b70, 0xc76c51a3, 0xd192e819, 0xd6990624, 0xf40e3585, 0x106aa070, 0x19a4c116,
				0x1e376c08, 0x2748774c, 0x34b0bcb5, 0x391c0cb3, 0x4ed8aa4a, 0x5b9cca4f, 0x682e6ff3,
				0x748f82ee, 0x78a5636f, 0x84c87814, 0x8cc70208, 0x90befffa, 0xa4506ceb, 0xbef9a3f7,
				0xc67178f2
			};
		}
	}
}
