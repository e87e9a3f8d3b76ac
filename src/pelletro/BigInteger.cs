using System;
using System.Text;

namespace pelletro
{
	internal class BigInteger : System.IComparable
	{
		// ths base of the number is 2^32 (each array element of data represents a single digit of that base)
		private readonly uint[] data;

		// the sign of the number (0 = zero, 1 = positive, -1 = negative) 
		private readonly int sign;

		public const  int OneSign = 1;
		public const  int NoSign = -1;

		public static readonly BigInteger Zero;
		public static readonly BigInteger One;
		public static readonly BigInteger Two;

		// masks of the lowest 1..32 bits
		private static uint[] LowBitMasks;

		private static System.Security.Cryptography.RandomNumberGenerator RNG;

		private BigInteger(uint[] data, int sign)
		{
			this.data = data;			
			this.sign = sign;			
		}

		// create a Big Integer with -2 billion to +2 billion range

		public static BigInteger FromInt32(int value)
		{
			if (value == 0)
				return Zero;
			if (value == 1)
				return One;
			else if (value > 1)
			{
				uint[] v = {(uint)value};
				return new BigInteger(v, OneSign);
			}
			else
			{
				// Widening to long lets -int.MinValue be represented before it is narrowed to a
				// magnitude of 0x80000000.
				uint[] v = {(uint)(-(long)value)};
				return new BigInteger(v, NoSign);
			}
		}

		// create a Big Integer with 0 to 4 billion range
		public static BigInteger FromUInt32(uint value, int sign = OneSign)
		{
			if (value == 0)
				return Zero;
			if (value == 1 && sign == OneSign)
				return One;

			CheckSignConsistency(sign);

			uint[] v = {value};
			return new BigInteger(v, sign);
		}

		// create a Big Integer with Int64 range

		public static BigInteger FromInt64(long value)
		{
			// -Int64.MinValue overflows a long, so its magnitude of 2^63 is written out directly.
			if (value == Int64.MinValue)
			{
				// dword array in litte-endian order, where the array element[0] is the least signficant dword
				uint[] v = {0, 0x80000000};
				return new BigInteger(v, NoSign);
			}
			else if( value >= 0 )
				return FromUInt64((System.UInt64)value, OneSign);
			else
				return FromUInt64((System.UInt64)(-value), NoSign);
		}

		// create a Big Integer with UInt64 range

		public static BigInteger FromUInt64(ulong value, int sign = OneSign)
		{
			if (value == 0)
				return Zero;
			if (value == 1 && sign == OneSign)
				return One;

			CheckSignConsistency(sign);

			if (value > uint.MaxValue)
			{
				// dword array in litte-endian order, where the array element[0] is the least signficant dword
				uint[] v = {(uint)value, (uint)(value >> 32)};
				return new BigInteger(v, sign);
			}
			else
			{
				uint[] v = {(uint)value};
				return new BigInteger(v, sign);
			}
		}

		private static void CheckSignConsistency(int sign)
		{
		}

		// Creates a big Integer from a big-endian array of bytes in two's complement.

		public static BigInteger FromBytes(byte[] data)
		{
			return FromBytesBigEndian(data, false);
		}

		// create a Big Integer from a big-endian array of bytes; unless 'unsigned' is set, the bytes are read as two's complement
		private static BigInteger FromBytesBigEndian(byte[] bytesBigEndian, bool unsigned)
		{
			int firstNonZeroByteIndex = 0;
			while (firstNonZeroByteIndex < bytesBigEndian.Length && bytesBigEndian[firstNonZeroByteIndex] == 0)
			{
				firstNonZeroByteIndex++;
			}

			// Dword counts cover only the bytes after leading zeros. For 5 significant bytes,
			// fullDwords is 1 and numDwords is 2; the one leftover byte fills the top dword.
			int fullDwords = (bytesBigEndian.Length - firstNonZeroByteIndex) >> 2;
			int numDwords = (bytesBigEndian.Length - firstNonZeroByteIndex + 3) >> 2;

			if (numDwords == 0) 
				return Zero; // all leading zeroes

			uint[] dwordsLittleEndian = new uint[numDwords];
			
			int byteIndex = bytesBigEndian.Length - 1;

			int i;
			for (i = 0; i < fullDwords; i++)
			{
				dwordsLittleEndian[i] = bytesBigEndian[byteIndex] + 
					((uint) bytesBigEndian[byteIndex - 1] << 8) + 
					((uint) bytesBigEndian[byteIndex - 2] << 16) + 
					((uint) bytesBigEndian[byteIndex - 3] << 24);

				byteIndex = byteIndex - 4;
			}

			// This collects the 1 to 3 bytes left over at the most significant end, low byte
			// first.
			if (byteIndex >= firstNonZeroByteIndex)
			{
				dwordsLittleEndian[i] += bytesBigEndian[byteIndex];

				if (byteIndex - 1 >= firstNonZeroByteIndex)
				{
					dwordsLittleEndian[i] += (uint) bytesBigEndian[byteIndex - 1] << 8;

					if (byteIndex - 2 >= firstNonZeroByteIndex)
					{
						dwordsLittleEndian[i] += (uint) bytesBigEndian[byteIndex - 2] << 16;

						if (byteIndex - 3 >= firstNonZeroByteIndex)
							dwordsLittleEndian[i] += (uint) bytesBigEndian[byteIndex - 3] << 24;
					}
				}
			}

			BigInteger bigint = new BigInteger(dwordsLittleEndian, OneSign);

			// The sign is read from the first byte of the whole input, leading zeros included, so
			// an input starting with a zero byte is always non-negative.
			if (!unsigned && (bytesBigEndian[0] & 0x80) != 0)
			{
				// subtract 2 ^ (8 * length) to get the negative value
				int length = bytesBigEndian.Length;
				// 2^(8*length) is built as a partial dword shifted by whole dwords. For length 5
				// it is (1 << 8) shifted by one dword, which is 2^40. For length 4 it is 1 shifted
				// by one dword, which is 2^32.
				BigInteger nb = FromInt32(1 << (8 * (length % 4))).ShiftLeftDWords(length / 4);
				nb = bigint - nb;
				// The difference is negative, so only its magnitude is kept and the sign is set to
				// NoSign explicitly.
				return new BigInteger(nb.data, NoSign);
			}
			else
				return bigint;
		}

		// Creates an Integer from an unsigned big-endian array of bytes.

		public static BigInteger FromUnsignedBytes(byte[] data)
		{
			return FromBytesBigEndian(data, true);
		}

		// create a Big Integer from an array of bytes

		public static BigInteger FromByteArray(byte[] data)
		{
			return FromByteArray(data, 0, data.Length, OneSign);
		}

		// Create a Big Integer from a little-endian array of unsigned integers.

		public static BigInteger FromDWords(uint[] dwordsLittleEndian, int sign = OneSign)
		{
			return Create(dwordsLittleEndian, 0, dwordsLittleEndian.Length, sign);
		}

		public static BigInteger FromByteArray(byte[] bytes, int index, int len, int sign = OneSign)
		{
			uint[] dwords = WordArrayConversion.ReadUnsigned(bytes, index, len);

			if (dwords.Length == 0)
				return Zero;

			return new BigInteger(dwords, sign);
		}

		// create a Big Integer from an array of bytes that also carries the sign
		public static BigInteger FromSignedByteArray(byte[] bytes, int index, int len)
		{
			int sign;
			uint[] dwords = WordArrayConversion.ReadSigned(bytes, index, len, out sign);

			if (dwords.Length == 0)
				return Zero;

			return new BigInteger(dwords, sign);
		}

		// create a Big Integer from an array of dwords
		static BigInteger Create(uint[] dwordsLittleEndian, int index, int len, int sign)
		{
			int realLen;
			for (realLen = len; realLen >= 1; realLen--)
				if (dwordsLittleEndian[index + realLen - 1] != 0)
					break;
			if (realLen == 0)
				return Zero;

			// normalize
			uint[] dwords;
			// A new array is made only when the value is sliced or trimmed. Otherwise the caller's
			// array is shared, not copied.
			if (index > 0 || len < dwordsLittleEndian.Length || dwordsLittleEndian.Length > realLen)
			{
				dwords = new uint[realLen];
				System.Array.Copy(dwordsLittleEndian, index, dwords, 0, realLen);
			}
			else
				dwords = dwordsLittleEndian;
			return new BigInteger(dwords, sign);
		}

		// create a Big Integer from a string

		public static BigInteger Parse(string s)
		{
			uint[] dwords = WordArrayConversion.ParseHex(s, null);
			return FromDWords(dwords, OneSign);
		}

		// create a Big Integer with the value 2 ^ powerOf2Exponent
		public static BigInteger PowerOfTwo(int powerOf2Exponent)
		{
			if (powerOf2Exponent < 0)
				throw new System.ArgumentOutOfRangeException("powerOf2Exponent", "Exponent too small. Result is 0.");

			if (powerOf2Exponent == 0)
				return One;
			else if (powerOf2Exponent == 1)
				return Two;

			uint[] dwords;

			// The exponent is split into a dword index and a bit within it. For exponent 33, two
			// dwords are allocated and dwords[1] = 1 << 1.
			int i = powerOf2Exponent / 32 + 1;
			dwords = new uint[i];
			dwords[i - 1] = (uint) 1 << powerOf2Exponent % 32;

			return new BigInteger(dwords, OneSign);
		}

		// overloading of implicit type cast operator

		public static implicit operator BigInteger(int i)
		{
			return FromInt32(i);
		}

		public static implicit operator BigInteger(uint i)
		{
			return FromUInt32(i);
		}

		public static implicit operator BigInteger(System.UInt64 n)
		{
			return FromUInt64(n);
		}

		public static implicit operator BigInteger(System.Int64 n)
		{
			return FromInt64(n);
		}

		public static BigInteger operator +(BigInteger a, BigInteger b)
		{
			return a.Add(b);
		}
		
		public static BigInteger operator -(BigInteger m, BigInteger n)
		{
			return m.Subtract(n);
		}
		
		public static BigInteger operator -(BigInteger m)
		{
			if (m.sign == 0)
				return Zero;
			return new BigInteger(m.data, -m.sign);
		}

		public static BigInteger operator *(BigInteger a, BigInteger b)
		{
			if (a.sign == 0 || b.sign == 0)
				return Zero;
			if (a == One)
				return b;
			if (b == One)
				return a;

			uint[] dwords = new uint[a.data.Length + b.data.Length];

			WordArrayMultiplication.Multiply(a.data, b.data, dwords);
			return FromDWords(dwords, a.sign * b.sign);
		}

		public static BigInteger Multiply(BigInteger a, BigInteger b)
		{
			if (a.sign == 0 || b.sign == 0)
				return Zero;
			if (a == 1)
				return b;
			if (b == 1)
				return a;

			uint[] dwords = new uint[a.data.Length + b.data.Length];

			WordArrayMultiplication.Multiply(a.data, b.data, dwords);
			return FromDWords(dwords, a.sign * b.sign);
		}

		public static BigInteger operator /(BigInteger a, BigInteger b)
		{
			return a.Divide(b);
		}
		
		public static BigInteger operator %(BigInteger a, BigInteger b)
		{
			BigInteger q, r;
			DivideWithRemainder(a, b, out q, out r);
			return r;
		}

		public static BigInteger operator &(BigInteger a, BigInteger b)
		{
			return And(a, b);
		}
		
		// Overloading of the Right Shift Operator
		public static BigInteger operator >> (BigInteger num, int bits)
		{
			if (num.sign == 0)
				return Zero;

			uint[] source = num.data;
			int s = bits / 32;
			int r1 = bits & 31;
			int r2 = 32 - r1;

			if (num.data.Length <= s)
			{
				return (BigInteger) 0;
			}

			uint[] dwords = new uint[source.Length - s];

			int i;
			for (i = 0; i < dwords.Length - 1; i ++)
			{
				// When r1 is 0 the high part is skipped. A uint shift by 32 uses only the low 5
				// bits of the count, so it would not produce zero.
				dwords[i] = (source[i+s] >> r1) + (r1 == 0 ? 0 : source[i+s+1] << r2);
			}
			// The top dword has no higher source dword within the shifted range, except when the
			// check below finds one.
			dwords[i] = source[i+s] >> r1;
			if (i + s + 1 < source.Length && r1 != 0)
				dwords[i] += source[i+s+1] << r2;
			return FromDWords(dwords, num.sign);
		}
		
		public static bool operator >(BigInteger m, BigInteger n)
		{
			return SignedCompare(m, n) > 0;
		}
		
		public static bool operator <(BigInteger m, BigInteger n)
		{
			return SignedCompare(m, n) < 0;
		}	
		
		public static bool operator >=(BigInteger m, BigInteger n)
		{
			// Unlike the other comparison operators, this returns false when either side is null.
			if (m as object == null || n as object == null)
				return false;
			return SignedCompare(m, n) >= 0;
		}


		public static bool operator <=(BigInteger m, BigInteger n)
		{
			return SignedCompare(m, n) <= 0;
		}
		
		public static bool operator ==(BigInteger m, BigInteger n)
		{
			return SignedCompare(m, n) == 0;
		}
		
		public static bool operator !=(BigInteger m, BigInteger n)
		{
			return SignedCompare(m, n) != 0;
		}
		
		public static bool operator ==(BigInteger m, int n)
		{
			if (m as object == null)
				return false;

			if (n == 0)
				return m.sign == 0;

			if (m.sign == 0) 
				return false;

			if (m.data.Length > 1)
				return false;

			if (m.sign > 0 && n < 0)
				return false;

			if (m.sign < 0 && n > 0)
				return false;

			// Widening to long first lets int.MinValue be negated without overflow.
			uint un = (uint)System.Math.Abs((long)n);
			return m.data[0] == un;
		}

		public static bool operator !=(BigInteger m, int n)
		{
			if (m as object == null)
				return (false);
			return !(m == n);
		}


		public static int Compare(BigInteger a, object b)
		{
			if ((object)b == null)
			{
				if ((object)a == null)
					return 0;
				return 1;
			}

			if ((object)a == null)
			{
				return -1;
			}

			BigInteger n = b as BigInteger;

			if (!object.ReferenceEquals(n, null))
				return SignedCompare(a, n);
			else
				throw new System.ArgumentException("Unknown type for b: " + b.GetType().FullName);
		}

		// signed comparison
		public static int SignedCompare(BigInteger a, BigInteger b)
		{
			if (object.ReferenceEquals(a, b))
				return 0;
			if (object.ReferenceEquals(a, null))
				return -1;
			if (object.ReferenceEquals(b, null))
				return 1;

			int cmp = a.sign.CompareTo(b.sign);
			if (cmp != 0)
				return cmp;
			if (a.sign == 0)
				return 0;

			uint[] adata = a.data;
			uint[] bdata = b.data;

			// This assumes normalized data with no leading zero dwords, so a longer array means a
			// larger magnitude. The result is flipped for negatives.
			if ((cmp = adata.Length.CompareTo(bdata.Length)) != 0)
				return cmp * a.sign;

			for (int i = adata.Length - 1; i >= 0; i--)
			{
				if ((cmp = adata[i].CompareTo(bdata[i])) != 0)
					return cmp * a.sign;
			}

			return 0;
		}
		
		// definition of CompareTo interface method

		public int CompareTo(object o)
		{
			return Compare(this, o);
		}

		public override bool Equals(object o)
		{
			if (!object.ReferenceEquals(o, null))
			{
				BigInteger a = o as BigInteger;
				if (!object.ReferenceEquals(a, null))
					return CompareTo(a) == 0;
				else
					throw new ArgumentException();
			}
			else
				return false;
		}

		public override int GetHashCode()
		{
			// Equal values give the same hex string, which keeps the hash consistent with Equals.
			return ToString().GetHashCode();
		}

		// absolute value of big integer operand
		public BigInteger Abs()
		{
			if (sign >= 0)
				return this;
			else
				return new BigInteger(data, 1);
		}

		// return a new BigInteger object whose value is -value, not modifying this object.

		public BigInteger Negate()
		{
			if (sign == 0)
				return this;
			return new BigInteger(data, -sign);
		}

		// signed addition

		public BigInteger Add(BigInteger b)
		{
			if (b == 0)
				return this;
			else if (sign == 0)
				return b;

			// Mixed signs are turned into a subtraction of magnitudes.
			if (sign != b.sign)
			{
				if (sign > 0)
					return Subtract(b.Negate());
				return b.Subtract(Negate());
			}

			uint[] x = data;
			uint[] y = b.data;

			uint[] sum;

			if (x.Length < y.Length)
			{
				sum = x;
				x = y;
				y = sum;
			}

			sum = new uint[x.Length + 1];

			ulong carry = 0;
			int i;

			// aligned
			for (i = 0; i < y.Length; i ++)
			{
				carry += x[i];
				carry += y[i];

				// carry holds at most two dwords plus 1, so it stays below 2^33.
				sum[i] = (uint) (carry & 0xffffffff);

				carry >>= 32;
			}

			// propagate the last carry
			for (; i < x.Length && carry > 0; i ++)
			{
				carry += x[i];
				sum[i] = (uint) (carry & 0xffffffff);
				carry >>= 32;
			}

			// copy the rest
			for (; i < x.Length; i ++)
				sum[i] = x[i];
			// The final carry goes into the extra dword, and FromDWords trims it when it is zero.
			sum[i] = (uint) (carry & 0xffffffff);

			return FromDWords(sum, sign);
		}


		// returns the result of a bitwise "and" operation
		public static BigInteger And(BigInteger a, BigInteger b)
		{
			if (a == BigInteger.Zero || b == BigInteger.Zero)
				return BigInteger.Zero;

			// get minimum data length
			int i = System.Math.Min(a.data.Length, b.data.Length);
			uint value = 0;

			// search for the last bit in a & b
			for (i -= 1; i >= 0; i--)
			{
				// The scan starts at the top so the result has no leading zero dwords.
				if ((value = a.data[i] & b.data[i]) > 0)
					break;
			}
			// no intersection

			if (i == -1)
				return Zero;

			// last bit found 
			uint[] dwords = new uint[i + 1];
			dwords[i] = value;

			while(--i >= 0)
				dwords[i] = a.data[i] & b.data[i];

			return new BigInteger(dwords, OneSign);
		}



		// signed subtraction
		public BigInteger Subtract(BigInteger b)
		{
			if (b == 0)
				return this;
			else if (sign == 0)
				return b.Negate();

			if (sign != b.sign)
				return Add(b.Negate());

			// The larger magnitude is always passed first to DoSubtract, and the sign is chosen to
			// match.
			if ((this > b) == (sign > 0))
				return FromDWords(DoSubtract(this.data, b.data), sign);
			else
				return FromDWords(DoSubtract(b.data, this.data), -sign);
		}

		// subtract y from x, where x is not smaller than y
		static uint[] DoSubtract(uint[] x, uint[] y)
		{
			uint[] diff = new uint[x.Length];

			// u is signed so that the arithmetic shift carries a borrow of -1 into the next dword.
			long u = 0;
			int i;

			// align

			for(i = 0; i < y.Length; i ++)
			{
				u += x[i];
				u -= y[i];
				diff[i] = (uint) (u & 0xffffffff);
				u >>= 32;
			}

			// handle borrow

			for (; i < x.Length && u < 0; i ++)
			{
				u += x[i];
				diff[i] = (uint) (u & 0xffffffff);
				u >>= 32;
			}

			// padding for the rest

			for (; i < x.Length; i++)
			{
				diff[i] = x[i];
			}
			return diff;
		}


		// division with reminder

		public static void DivideWithRemainder(BigInteger a, BigInteger b, out BigInteger quotient, out BigInteger remainder)
		{
			if (b.sign == 0)
				throw new System.DivideByZeroException();

			if (a.sign == 0)
			{
				quotient = Zero;
				remainder = Zero;
				return;
			}

			if (a.data.Length < b.data.Length)
			{
				quotient = Zero;
				remainder = a;
				return;
			}

			// Numlib max length of remainder = a.data.Length
			// Numlib max length of quotient = a.data.Length - b.data.Length + 1
		
			uint[] rem = (uint[])a.data.Clone();
			int remLen = rem.Length;

			uint[] quot = new uint[a.data.Length - b.data.Length + 1];
			int quotLen;

			WordArrayDivision.DivideInPlace(rem, ref remLen, b.data, b.data.Length, quot, out quotLen);
			// The remainder takes the dividend's sign. For example, -7 % 3 gives -1.
			remainder = Create(rem, 0, remLen, a.sign);
			quotient = Create(quot, 0, quotLen, a.sign * b.sign);
		}

		// simple division
		public BigInteger Divide(BigInteger b)
		{
			BigInteger q, r;
			DivideWithRemainder(this, b, out q, out r);
			return q;
		}

		// modulo
		public BigInteger Mod(BigInteger n)
		{
			BigInteger res = this % n;

			// This shifts a negative remainder into range, so -7 mod 3 gives 2.
			if (res < 0)
				res += n;

			return res;
		}

		// extended Euclid's algorithm: computes q and r so that q * n + r * d equals the greatest common divisor of n and d

		public static void ExtendedEuclid(BigInteger n, BigInteger d, out BigInteger q, out BigInteger r)
		{
			System.Collections.Stack stack = new System.Collections.Stack();

			// Each step's dividend is pushed so the coefficients can be rebuilt in reverse order.
			while ((r = n.Mod(d)) != 0)
			{
				stack.Push(n);
				n = d;
				d = r;
			}

			q = Zero;
			r = One;

			while (stack.Count > 0)
			{
				d = n;
				n = (BigInteger)stack.Pop();

				BigInteger previous = r;
				r = q - previous * (n / d);
				q = previous;
			}
		}

		// inverse modulo n

		public BigInteger ModInverse(BigInteger n)
		{
			if (n.sign != BigInteger.OneSign)
				throw new ArithmeticException("Can only calculate inverse modulo if second parameter is positive");

			BigInteger q, r;

			ExtendedEuclid(this, n, out q, out r);

			// A negative coefficient is moved into [0, n).
			if (q.sign == -1)
			{
				q += n;
			}

			return q;
		}


		// whether I am an even or odd numbers

		public bool IsEven
		{
			get
			{
				// Zero has null data and counts as even.
				return data == null || ( data[0] & 0x1) == 0;
			}
		}

		// returns the factor -(this ^ -1) mod 2^32 used by the Montgomery reduction

		public ulong GetMontgomeryFactor()
		{
			if (IsEven)
				throw new ArithmeticException("Value must be odd.");

			BigInteger u32 = (BigInteger)0x100000000;

			// The factor is the inverse of -this modulo 2^32. That inverse exists only for odd
			// values, hence the IsEven check above.
			BigInteger v = (this.Negate().Mod(u32)).ModInverse(u32);
			if (v.data == null || v.sign == 0)
				throw new ArithmeticException("Value does not fit into ulong. (Level 1)");

			// Convert to UINT64
			ulong ret;
			// Zero's data is null and it is caught above, so only the 1 and 2 dword cases can be
			// valid here.
			switch (v.data.Length)
			{
				case 1:
					ret = v.data[0];
					break;
				case 2:
					ret = (((ulong) v.data[0]) | (((ulong) v.data[1]) << 32));
					break;
				default:
					throw new ArithmeticException("Value does not fit into ulong. (Level 2)");
			}

			// Check sign
			if (sign <= 0)
				throw new NotSupportedException();

			return ret;
		}

		// Returns the number of significant bits. Zero has a bit length of zero.

		public int GetBitLength()
		{
			if (data == null)
				return (0);

			// Find the first bit that is set.
			uint[] dwords = data;
			uint bits = 0;

			int i;
			for (i = 0; i < dwords.Length; i++)
			{
				bits = dwords[dwords.Length - 1 - i];
				if (bits != 0)
					break;
			}

			i = dwords.Length - 1 - i;
			
			// There are no bits set.
			if (bits == 0)
				return(0);

			// Find last set bit in dword
			uint mask = 0x80000000;
			int j = 31;
			for(; j >= 0; j-- )
			{
				if ((bits & mask) != 0)
					return (i * 32 + j+1);
				mask >>= 1;
			}

			return (0);
		}

		// get the bit number of the lowest significant bit that is set (or -1 if no bit is set)

		public int GetLowestSetBit()
		{
			if (data == null)
				return (-1);

			// Find first non-zero dword.
			uint bits = 0;

			int i;
			for (i = 0; i < data.Length; i++)
			{
				bits = data[i];
				if (bits != 0)
					break;
			}
			if (bits == 0)
				return (-1);

			// Find first set bit in that dword.
			for (int j = 0; j < 32; j++)
			{
				if ((bits & LowBitMasks[j]) != 0)
					return i * 32 + j;
			}
			return (-1);
		}


		// extract 'rightmostNBits' rightmost bits of the number

		public BigInteger LowBits(int rightmostNBits)
		{
			// For 40 bits, index is 1 and bitpos is 7, so the top dword is masked with 0xFF.
			int i = rightmostNBits - 1;
			int index = i / 32;
			int bitpos = i & 31;

			if (data == null)
				return this;
			
			// data of 'this' is not big enough.
			if (data.Length <= index)
				return this;

			uint[] xdata = new uint[index + 1];
			System.Array.Copy(data, 0, xdata, 0, index);
			// The lower full dwords are copied unchanged; only the top dword is masked.
			xdata[index] = data[index] & LowBitMasks[bitpos];

			return FromDWords(xdata, 1);
		}

		// Shift left by 'dwords' digits (offset to the left by multiples of 32)

		public BigInteger ShiftLeftDWords(int dwords)
		{
			if (dwords == 0 || data == null)
				return this;

			// setup BigInt for dwords to the left
			uint[] xdata = new uint[data.Length + dwords];
			// The shift fills the low dwords with zeros, which multiplies the value by
			// 2^(32*dwords).
			data.CopyTo(xdata, dwords);

			return new BigInteger(xdata, sign);
		}

		// modulo power n
		// returns (this ^ e) % n;

		public BigInteger ModPow(BigInteger e, BigInteger n)
		{
			if (this == Zero)
				return this;

			if (e.sign == 0)
				return One.Mod(n);

			if (n.IsEven)
				throw new System.NotSupportedException("Only odd numbers are supported.");

			ulong n_ulong = n.GetMontgomeryFactor();

			return MontgomeryModPow(e, n, n_ulong);
		}

		// square-and-multiply exponentiation using Montgomery multiplication
		BigInteger MontgomeryModPow(BigInteger exp, BigInteger mod, ulong nhat)
		{
			int modDw = mod.data.Length;

			// this * R mod 'mod' (Montgomery representation)
			BigInteger power = ShiftLeftDWords(modDw).Mod(mod);
			if (power == 0)
				return 0;

			uint[] temp = new uint[modDw + 2];
			uint[] modulus = mod.PadDWords(modDw);
			// result starts as plain 1 while square is in Montgomery form. Each x*y/R step then
			// keeps result in ordinary form, so no final conversion is needed.
			uint[] result = (uint[])One.PadDWords(modDw).Clone();
			uint[] square = power.PadDWords(modDw);

			for (int i = 0; i < exp.data.Length; i++)
			{
				uint bits = exp.data[i];

				for (int j = 0; j < 32; j++)
				{
					if (bits != 0)
					{
						if ((bits & 1) != 0)
							MontgomeryMultiply(result, square, modulus, temp, nhat);
						bits >>= 1;
					}

					// After the highest set bit of the top exponent dword there is nothing left to
					// multiply, so one more squaring would be wasted.
					if (bits == 0 && i == exp.data.Length - 1)
						break;

					MontgomeryMultiply(square, square, modulus, temp, nhat);

					bool allZero = true;
					for (int k = 0; k < square.Length; k++)
					{
						if (square[k] != 0)
						{
							allZero = false;
							break;
						}
					}
					// Once square becomes zero, every later product is zero as well.
					if (allZero)
						return 0;
				}
			}

			return FromDWords(result, 1);
		}

		// extend the dwords of the number to 'length' dwords
		uint[] PadDWords(int length)
		{
			if (data == null)
				return null;

			if (length < data.Length)
				throw new System.InvalidOperationException("Size insufficient.");

			// The existing array is returned as is, not copied, when no padding is needed.
			if (length == data.Length)
				return data;

			uint[] newData = new uint[length];
			data.CopyTo(newData, 0);

			return newData;
		}

		// multiply 'n' by 'b' and add the product to 'accum', aligned from the LSB

		static void MultiplyAdd(uint[] accum, ulong b, uint[] n)
		{
			ulong carry = 0;
			int i;

			for (i = 0; i < n.Length; i++)
			{
				ulong mpy = b * n[i];
				// Each term is below 2^32, so this sum stays below 2^34 and cannot overflow a
				// ulong.
				ulong sum = accum[i] + (mpy & 0xffffffff) + (carry & 0xffffffff);
				accum[i] = (uint)(sum & 0xffffffff);

				carry >>= 32;
				carry += (mpy >> 32) + (sum >> 32);
			}

			// The final carry spreads into two dwords past n, which is why accum must be at least
			// n.Length + 2 long.
			carry += accum[i];
			accum[i] = (uint)(carry & 0xffffffff);
			accum[i + 1] = (uint)(carry >> 32);
		}

		// Montgomery multiplication: x = x * y / R mod n; 'temp' must hold n.Length + 2 dwords
		public static void MontgomeryMultiply(uint[] x, uint[] y, uint[] n, uint[] temp, ulong k)
		{
			int len = n.Length;

			// temp is reused across calls and works as the accumulator, so it must start at zero.
			System.Array.Clear(temp, 0, temp.Length);

			for (int j = 0; j < len; j++)
			{
				ulong xj = x[j];
				// q is chosen so that adding q*n makes temp[0] zero. This relies on k being -n^-1
				// mod 2^32, so the shift that follows divides by 2^32 exactly.
				ulong q = ((temp[0] + xj * y[0]) * k) & 0xffffffff;

				// MultiplyAdd writes up to index len+1, so temp needs len+2 dwords.
				MultiplyAdd(temp, xj, y);
				MultiplyAdd(temp, q, n);

				// divide by 2^32
				for (int i = 0; i < temp.Length - 1; i++)
					temp[i] = temp[i + 1];

				temp[temp.Length - 1] = 0;
			}

			// reduce the result below the modulus
			int top = len - 1;
			while (top > 0 && temp[top] == n[top])
				top--;
			if (temp[len] != 0 || temp[top] >= n[top])
			{
				temp = DoSubtract(temp, n);
			}

			// Only the low len dwords are copied back; x keeps its padded length.
			System.Array.Copy(temp, 0, x, 0, len);
		}

		// convert to Int32, saturating values out of range
		public int ToInt32()
		{
			if (sign == 0)
				return 0;
			// Out-of-range magnitudes saturate to int.MaxValue or int.MinValue.
			if (this.data.Length > 1 || this.data[0] > 2147483647) // > Int.maxvalue
			{
				if (sign >= 0)
					return int.MaxValue;
				else
					return int.MinValue;
			}

			if (sign >= 0)
				return (int)this.data[0];

			return (int)(-this.data[0]);
	    }

		public void GetBytes(byte[] dest, int destIndex, int count)
		{
			WordArrayConversion.WriteWords(data, dest, destIndex, count);
		}

		// returns the big-endian bytes; a leading zero byte is added when the top bit is set unless fortyBits is true,
		// and negative numbers are only supported if fortyBits is true
		public byte[] ToByteArray(bool fortyBits)
		{
			int countBytes, firstByteIndex;
			uint[] src;

			if (data == null || this.sign == 0) 
				return new byte[] {0}; // zero

			src = this.data;
			int i = this.data.Length - 1;
			uint val = src[i];
			// The byte count is taken from the top dword. For data {0x11223344, 0x1234},
			// countBytes is 4 + 2 = 6.
			countBytes = i * 4;
			if (val > 0)
			{
				if (val <= 255)
					countBytes++;
				else
					if (val <= 65535)
						countBytes += 2;
					else
						if (val <= 16777215)
							countBytes += 3;
						else
							countBytes += 4;
			}

			firstByteIndex = i;
			byte firstByte;
			switch (countBytes % 4)
			{
				case 3:
					firstByte = (byte)((src[i] >> 16) & 255);
					break;
				case 2:
					firstByte = (byte)((src[i] >> 8) & 255);
					break;
				case 1:
					firstByte = (byte)(src[i] & 255);
					break;
				default:
					firstByte = (byte)((src[i] >> 24) & 255);
					break;
			}

			if (this.sign == NoSign)
			{
				if (!fortyBits)
					throw new System.Security.Cryptography.CryptographicException("Only dwords could be negative.");

				// add 2 ^ (8 * countBytes) to get the two's complement
				BigInteger b2 = FromInt32(1 << (8 * (countBytes % 4))).ShiftLeftDWords(countBytes / 4);
				b2 += this;
				byte[] bx = b2.ToByteArray(true);

				if ((bx[0] & 0x80) != 0)
					return bx;

				byte[] x = new byte[bx.Length + 1];
				x[0] = 0xff;
				bx.CopyTo(x, 1);
				return x;
			}

			byte[] b;

			// The extra zero byte keeps a value with its top bit set from being read back as
			// negative.
			if (firstByte >= 0x80 && !fortyBits)
			{
				b = new byte[countBytes + 1];
				i = 1;
			}
			else
			{
				b = new byte[countBytes];
				i = 0;
			}

			int remainder = countBytes % 4;

			// copy the bytes of the partial most significant dword
			if (remainder == 3)
				b[i++] = (byte)((src[firstByteIndex] >> 16) & 255);
			if (remainder >= 2)
				b[i++] = (byte)((src[firstByteIndex] >> 8) & 255);
			if (remainder >= 1)
			{
				b[i++] = (byte)(src[firstByteIndex] & 255);
				firstByteIndex--;
			}

			while (i < b.Length)
			{
				b[i + 0] = (byte)((src[firstByteIndex] >> 24) & 255);
				b[i + 1] = (byte)((src[firstByteIndex] >> 16) & 255);
				b[i + 2] = (byte)((src[firstByteIndex] >> 8) & 255);
				b[i + 3] = (byte)(src[firstByteIndex] & 255);
				i += 4;
				firstByteIndex--;
			}

			return b;
		}

		public override string ToString()
		{
			return ToHexString();
		}

		public string ToHexString()
		{
			if (this.sign == 0)
				return "0";

			// convert to string
			StringBuilder sb = new StringBuilder();
			for(int i = data.Length - 1; i >= 0; i--)
				sb.Append(data[i].ToString("X8"));

			// Each dword prints as 8 hex digits, so the leading zeros of the top dword are
			// trimmed.
			string str = StringHelper.FormatHex(sb.ToString().TrimStart('0'));

			if (this.sign > 0)
				return str;
			else
				return ("-" + str);
		}

		// return a new BigInteger object which is a number in range of 'minValue' and 'maxValue'
		public static BigInteger Random(BigInteger minValue, BigInteger maxValue)
		{
			if (minValue != maxValue)
			{
				if (minValue > maxValue)
					throw new ArithmeticException("Input values are not in range");

				BigInteger interval = maxValue - minValue;

				byte[] bytes = new byte[interval.data.Length * 4];
				RNG.GetBytes(bytes);

				// The random bytes are read as unsigned. Values above the interval are reduced
				// modulo it, and values up to the interval are kept, so the result stays within
				// [minValue, maxValue].
				BigInteger bigint = FromUnsignedBytes(bytes);
				if (bigint > interval)
					bigint = bigint.Mod(interval);

				return minValue + bigint;

			}

			return minValue;
		}

		// Miller-Rabin test whether the number is probably a prime
		public bool IsProbablePrime(int rounds)
		{
			if (data == null || data.Length == 0)
				return false;

			// The small values 1 and 2 are settled here; the rest are screened by parity.
			if (data.Length == 1 && data[0] == 2)
				return true;
			else if (data.Length == 1 && data[0] == 1)
				return false;
			else if ((data[0] & 0x1) != 1)  // if num is even, then it's not a prime
				return false;

			// n-1 is written as 2^lowestSetBit * exponent, with exponent odd.
			BigInteger d = this - One;
			BigInteger a = this;
			int lowestSetBit = d.GetLowestSetBit();

			BigInteger exponent = d >> lowestSetBit;
			ulong a_ulong = a.GetMontgomeryFactor();

			// The loop runs rounds + 1 times because the bound uses <=.
			for (int round = 0; round <= rounds; round++)
			{
				// Witnesses are drawn from [2, n-1].
				BigInteger witness = Random(Two, d);
				BigInteger y = witness.MontgomeryModPow(exponent, a, a_ulong);

				// a^exponent equal to 1 or n-1 passes this round.
				if (y == 1 || y == d)
					continue;

				bool found = false;
				for (int squarings = 1; squarings <= lowestSetBit; squarings++)
				{
					// Squaring is done as modular exponentiation with exponent 2.
					y = y.MontgomeryModPow(Two, a, a_ulong);
					if (y == d)
					{
						found = true;
						break;
					}
					if (y == 1)
						return false;
				}

				if (!found)
					return false;
			}

			return true;
		}

		static BigInteger()
		{
			// Zero is the only value with null data. Many members test data == null to detect it.
			Zero = new BigInteger(null, 0);
			One = new BigInteger(new uint[] {1}, OneSign);
			Two = new BigInteger(new uint[] {2}, OneSign);

			LowBitMasks = new uint[]
			{
				0x00000001,
				0x00000003,
				0x00000007,
				0x0000000F,
				0x0000001F,
				0x0000003F,
				0x0000007F,
				0x000000FF,
				0x000001FF,
				0x000003FF,
				0x000007FF,
				0x00000FFF,
				0x00001FFF,
				0x00003FFF,
				0x00007FFF,
				0x0000FFFF,
				0x0001FFFF,
				0x0003FFFF,
				0x0007FFFF,
				0x000FFFFF,
				0x001FFFFF,
				0x003FFFFF,
				0x007FFFFF,
				0x00FFFFFF,
				0x01FFFFFF,
				0x03FFFFFF,
				0x07FFFFFF,
				0x0FFFFFFF,
				0x1FFFFFFF,
				0x3FFFFFFF,
				0x7FFFFFFF,
				0xFFFFFFFF
			};

			RNG = Rebex.Security.Cryptography.CryptoHelper.CreateRandomNumberGenerator();
		}
	}
}
