using System;
using System.Numerics;

namespace pelletro
{
	/// <summary>
	/// The Blowfish block cipher (64-bit blocks, big-endian words), with the expensive key
	/// schedule of bcrypt: xqnuo mixes a salt and a key into the state, iowpz a key alone.
	/// </summary>
	internal class xtcey : virhz
	{
		private const int Rounds = 16;

		/// <summary>
		/// The starting P-array (18 words) and S-boxes (4 x 256 words): the hexadecimal digits of
		/// the fraction of pi, in that order.
		/// </summary>
		private static readonly uint[] PiWords = ComputePiWords(18 + 4 * 256);

		private readonly uint[] p = new uint[18];
		private readonly uint[] s = new uint[4 * 256];

		public xtcey()
		{
			Array.Copy(PiWords, 0, p, 0, p.Length);
			Array.Copy(PiWords, p.Length, s, 0, s.Length);
		}

		/// <summary>
		/// The standard Blowfish key schedule.
		/// </summary>
		public xtcey(byte[] key)
			: this()
		{
			iowpz(new CyclicWordReader(key));
		}

		/// <summary>
		/// The bcrypt setup (EksBlowfishSetup): the salted expansion, then 2^cost rounds that
		/// expand with the password and the salt in turn.
		/// </summary>
		public static xtcey jpkrb(byte[] password, byte[] salt, int cost)
		{
			xtcey blowfish = new xtcey();
			CyclicWordReader key = new CyclicWordReader(password);
			CyclicWordReader saltWords = new CyclicWordReader(salt);
			blowfish.xqnuo(saltWords, key);
			for (long i = 0; i < (1L << cost); i++)
			{
				blowfish.iowpz(key);
				blowfish.iowpz(saltWords);
			}
			return blowfish;
		}

		/// <summary>
		/// Mixes the key into the P-array, then replaces P and S with the chained encryption of
		/// the salt words (the salt is read on across P and all four S-boxes).
		/// </summary>
		public void xqnuo(CyclicWordReader salt, CyclicWordReader key)
		{
			for (int i = 0; i < p.Length; i++)
			{
				p[i] ^= key[i];
			}

			uint left = 0;
			uint right = 0;
			int word = 0;
			for (int i = 0; i < p.Length; i += 2)
			{
				left ^= salt[word++];
				right ^= salt[word++];
				Encrypt(ref left, ref right);
				p[i] = left;
				p[i + 1] = right;
			}
			for (int i = 0; i < s.Length; i += 2)
			{
				left ^= salt[word++];
				right ^= salt[word++];
				Encrypt(ref left, ref right);
				s[i] = left;
				s[i + 1] = right;
			}
		}

		/// <summary>
		/// Mixes the key into the P-array, then replaces P and S with the chained encryption of a
		/// zero block.
		/// </summary>
		public void iowpz(CyclicWordReader key)
		{
			for (int i = 0; i < p.Length; i++)
			{
				p[i] ^= key[i];
			}

			uint left = 0;
			uint right = 0;
			for (int i = 0; i < p.Length; i += 2)
			{
				Encrypt(ref left, ref right);
				p[i] = left;
				p[i + 1] = right;
			}
			for (int i = 0; i < s.Length; i += 2)
			{
				Encrypt(ref left, ref right);
				s[i] = left;
				s[i + 1] = right;
			}
		}

		/// <summary>
		/// Encrypts (or, with decrypt true, decrypts) the 8-byte block at offset in place.
		/// </summary>
		public void akmqc(byte[] block, int offset, bool decrypt)
		{
			if (decrypt)
				fcrlu(block, offset, block, offset);
			else
				fljbs(block, offset, block, offset);
		}

		public void fljbs(byte[] input, int inputOffset, byte[] output, int outputOffset)
		{
			uint left = ReadWord(input, inputOffset);
			uint right = ReadWord(input, inputOffset + 4);
			Encrypt(ref left, ref right);
			WriteWord(output, outputOffset, left);
			WriteWord(output, outputOffset + 4, right);
		}

		public void fcrlu(byte[] input, int inputOffset, byte[] output, int outputOffset)
		{
			uint left = ReadWord(input, inputOffset);
			uint right = ReadWord(input, inputOffset + 4);
			Decrypt(ref left, ref right);
			WriteWord(output, outputOffset, left);
			WriteWord(output, outputOffset + 4, right);
		}

		private uint F(uint x)
		{
			return ((s[x >> 24] + s[256 + ((x >> 16) & 0xff)]) ^ s[512 + ((x >> 8) & 0xff)]) + s[768 + (x & 0xff)];
		}

		private void Encrypt(ref uint left, ref uint right)
		{
			uint l = left;
			uint r = right;
			for (int i = 0; i < Rounds; i += 2)
			{
				l ^= p[i];
				r ^= F(l);
				r ^= p[i + 1];
				l ^= F(r);
			}
			left = r ^ p[17];
			right = l ^ p[16];
		}

		private void Decrypt(ref uint left, ref uint right)
		{
			uint l = left;
			uint r = right;
			for (int i = Rounds + 1; i > 1; i -= 2)
			{
				l ^= p[i];
				r ^= F(l);
				r ^= p[i - 1];
				l ^= F(r);
			}
			left = r ^ p[0];
			right = l ^ p[1];
		}

		private static uint ReadWord(byte[] buffer, int offset)
		{
			return (uint)(buffer[offset] << 24 | buffer[offset + 1] << 16 | buffer[offset + 2] << 8 | buffer[offset + 3]);
		}

		private static void WriteWord(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		/// <summary>
		/// The first count 32-bit words of the fraction of pi, from Machin's formula
		/// pi = 16 atan(1/5) - 4 atan(1/239) in fixed point with 64 guard bits.
		/// </summary>
		private static uint[] ComputePiWords(int count)
		{
			int bits = count * 32 + 64;
			System.Numerics.BigInteger one = System.Numerics.BigInteger.One << bits;
			System.Numerics.BigInteger pi = 16 * ArcTan(one, 5) - 4 * ArcTan(one, 239);
			byte[] fraction = ((pi - 3 * one) >> 64).ToByteArray();

			uint[] words = new uint[count];
			for (int i = 0; i < count; i++)
			{
				// ToByteArray is little-endian, so the last word of the fraction comes first.
				int at = (count - 1 - i) * 4;
				for (int b = 3; b >= 0; b--)
				{
					words[i] = words[i] << 8 | (at + b < fraction.Length ? fraction[at + b] : (byte)0);
				}
			}
			return words;
		}

		private static System.Numerics.BigInteger ArcTan(System.Numerics.BigInteger one, int x)
		{
			System.Numerics.BigInteger sum = System.Numerics.BigInteger.Zero;
			System.Numerics.BigInteger term = one / x;
			for (int k = 0; !term.IsZero; k++)
			{
				sum += (k % 2 == 0 ? term : -term) / (2 * k + 1);
				term /= x * x;
			}
			return sum;
		}
	}
}
