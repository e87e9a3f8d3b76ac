using System;

namespace pelletro
{
	/// <summary>
	/// SHA-512 family for SmallHash: 128-byte blocks, a 128-bit length and 64-bit words. false
	/// gives SHA-384, which has its own initial values and leaves h6 and h7 out of the output.
	/// </summary>
	class SHA384 : SmallHash
	{
		static readonly ulong[] K = {
			0x428a2f98d728ae22UL, 0x7137449123ef65cdUL, 0xb5c0fbcfec4d3b2fUL,
			0xe9b5dba58189dbbcUL, 0x3956c25bf348b538UL, 0x59f111f1b605d019UL,
			0x923f82a4af194f9bUL, 0xab1c5ed5da6d8118UL, 0xd807aa98a3030242UL,
			0x12835b0145706fbeUL, 0x243185be4ee4b28cUL, 0x550c7dc3d5ffb4e2UL,
			0x72be5d74f27b896fUL, 0x80deb1fe3b1696b1UL, 0x9bdc06a725c71235UL,
			0xc19bf174cf692694UL, 0xe49b69c19ef14ad2UL, 0xefbe4786384f25e3UL,
			0x0fc19dc68b8cd5b5UL, 0x240ca1cc77ac9c65UL, 0x2de92c6f592b0275UL,
			0x4a7484aa6ea6e483UL, 0x5cb0a9dcbd41fbd4UL, 0x76f988da831153b5UL,
			0x983e5152ee66dfabUL, 0xa831c66d2db43210UL, 0xb00327c898fb213fUL,
			0xbf597fc7beef0ee4UL, 0xc6e00bf33da88fc2UL, 0xd5a79147930aa725UL,
			0x06ca6351e003826fUL, 0x142929670a0e6e70UL, 0x27b70a8546d22ffcUL,
			0x2e1b21385c26c926UL, 0x4d2c6dfc5ac42aedUL, 0x53380d139d95b3dfUL,
			0x650a73548baf63deUL, 0x766a0abb3c77b2a8UL, 0x81c2c92e47edaee6UL,
			0x92722c851482353bUL, 0xa2bfe8a14cf10364UL, 0xa81a664bbc423001UL,
			0xc24b8b70d0f89791UL, 0xc76c51a30654be30UL, 0xd192e819d6ef5218UL,
			0xd69906245565a910UL, 0xf40e35855771202aUL, 0x106aa07032bbd1b8UL,
			0x19a4c116b8d2d0c8UL, 0x1e376c085141ab53UL, 0x2748774cdf8eeb99UL,
			0x34b0bcb5e19b48a8UL, 0x391c0cb3c5c95a63UL, 0x4ed8aa4ae3418acbUL,
			0x5b9cca4f7763e373UL, 0x682e6ff3d6b2b8a3UL, 0x748f82ee5defb2fcUL,
			0x78a5636f43172f60UL, 0x84c87814a1f0ab72UL, 0x8cc702081a6439ecUL,
			0x90befffa23631e28UL, 0xa4506cebde82bde9UL, 0xbef9a3f7b2c67915UL,
			0xc67178f2e372532bUL, 0xca273eceea26619cUL, 0xd186b8c721c0c207UL,
			0xeada7dd6cde0eb1eUL, 0xf57d4f7fee6ed178UL, 0x06f067aa72176fbaUL,
			0x0a637dc5a2c898a6UL, 0x113f9804bef90daeUL, 0x1b710b35131c471bUL,
			0x28db77f523047d84UL, 0x32caab7b40c72493UL, 0x3c9ebe0a15c9bebcUL,
			0x431d67c49c100d4cUL, 0x4cc5d4becb3e42b6UL, 0x597f299cfc657e2aUL,
			0x5fcb6fab3ad6faecUL, 0x6c44198c4a475817UL
		};

		ulong h0, h1, h2, h3, h4, h5, h6, h7;
		readonly ulong[] w;
		readonly bool isSha512;

		public override int HashSize { get { return isSha512 ? 512 : 384; } }
		protected override int blockSize { get { return 128; } }
		protected override int counterSize { get { return 16; } }

		public SHA384 (bool fullSize)
		{
			isSha512 = fullSize;
			w = new ulong[80];
			Reset ();
		}

		public override void Reset ()
		{
			base.Reset ();
			Array.Clear (w, 0, w.Length);
			if (isSha512) {
				h0 = 0x6a09e667f3bcc908UL;
				h1 = 0xbb67ae8584caa73bUL;
				h2 = 0x3c6ef372fe94f82bUL;
				h3 = 0xa54ff53a5f1d36f1UL;
				h4 = 0x510e527fade682d1UL;
				h5 = 0x9b05688c2b3e6c1fUL;
				h6 = 0x1f83d9abfb41bd6bUL;
				h7 = 0x5be0cd19137e2179UL;
			}
			else {
				h0 = 0xcbbb9d5dc1059ed8UL;
				h1 = 0x629a292a367cd507UL;
				h2 = 0x9159015a3070dd17UL;
				h3 = 0x152fecd8f70e5939UL;
				h4 = 0x67332667ffc00b31UL;
				h5 = 0x8eb44a8768581511UL;
				h6 = 0xdb0c2e0d64f98fa7UL;
				h7 = 0x47b5481dbefa4fa4UL;
			}
		}

		static ulong Rotr (ulong x, int n)
		{
			return (x >> n) | (x << (64 - n));
		}

		protected override void coreTransform (byte[] block, int pos)
		{
			// The 16 big-endian words of the block, expanded to the 80 the rounds need.
			for (int i = 0; i < 16; i++, pos += 8) {
				ulong hi = (uint)(block[pos] << 24 | block[pos + 1] << 16 | block[pos + 2] << 8 | block[pos + 3]);
				ulong lo = (uint)(block[pos + 4] << 24 | block[pos + 5] << 16 | block[pos + 6] << 8 | block[pos + 7]);
				w[i] = hi << 32 | lo;
			}
			for (int i = 16; i < 80; i++)
				w[i] = (Rotr (w[i - 2], 19) ^ Rotr (w[i - 2], 61) ^ (w[i - 2] >> 6)) + w[i - 7] +
					(Rotr (w[i - 15], 1) ^ Rotr (w[i - 15], 8) ^ (w[i - 15] >> 7)) + w[i - 16];

			ulong a = h0, b = h1, c = h2, d = h3, e = h4, f = h5, g = h6, h = h7;
			for (int i = 0; i < 80; i++) {
				ulong t1 = h + (Rotr (e, 14) ^ Rotr (e, 18) ^ Rotr (e, 41)) + (e & f ^ ~e & g) + K[i] + w[i];
				ulong t2 = (Rotr (a, 28) ^ Rotr (a, 34) ^ Rotr (a, 39)) + (a & b ^ a & c ^ b & c);
				h = g;
				g = f;
				f = e;
				e = d + t1;
				d = c;
				c = b;
				b = a;
				a = t1 + t2;
			}
			h0 += a;
			h1 += b;
			h2 += c;
			h3 += d;
			h4 += e;
			h5 += f;
			h6 += g;
			h7 += h;
		}

		protected override byte[] getFinalHash ()
		{
			byte[] result = new byte[HashSize / 8];
			WriteUInt64 (result, 0, h0);
			WriteUInt64 (result, 8, h1);
			WriteUInt64 (result, 16, h2);
			WriteUInt64 (result, 24, h3);
			WriteUInt64 (result, 32, h4);
			WriteUInt64 (result, 40, h5);
			if (isSha512) {
				WriteUInt64 (result, 48, h6);
				WriteUInt64 (result, 56, h7);
			}
			return result;
		}
	}
}
