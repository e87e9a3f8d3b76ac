/*
 * Computes a Poly1305 tag with 64-bit arithmetic. The 32-byte key gives a clamped multiplier r
 * (r0, r1) and an addend s (s0, s1), and the accumulator h is held in three limbs h0, h1, h2.
 * ProcessInternal collects partial blocks in m_buffer and passes whole 16-byte blocks to AddBlock,
 * where h becomes (h + block)·r, partly reduced modulo 2^130 − 5. ComputeTag pads any buffered
 * tail, fully reduces h, adds s modulo 2^128 and caches the tag, so later finishes return the same
 * bytes until SetKey starts a new message.
 */
using System;
using System.Runtime.InteropServices;
using Rebex;
using Rebex.Security.Cryptography;

namespace pelletro
{
	internal class Poly1305Managed : Poly1305Core
	{
		/// <summary>
		/// Low and High share storage with B0–B15, so the bytes can be read in memory order without
		/// shifting.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Size = 16)]
		private struct Tag
		{
			[FieldOffset(0)]
			public ulong Low;

			[FieldOffset(8)]
			public ulong High;

			[FieldOffset(0)]
			public byte B0;

			[FieldOffset(1)]
			public byte B1;

			[FieldOffset(2)]
			public byte B2;

			[FieldOffset(3)]
			public byte B3;

			[FieldOffset(4)]
			public byte B4;

			[FieldOffset(5)]
			public byte B5;

			[FieldOffset(6)]
			public byte B6;

			[FieldOffset(7)]
			public byte B7;

			[FieldOffset(8)]
			public byte B8;

			[FieldOffset(9)]
			public byte B9;

			[FieldOffset(10)]
			public byte B10;

			[FieldOffset(11)]
			public byte B11;

			[FieldOffset(12)]
			public byte B12;

			[FieldOffset(13)]
			public byte B13;

			[FieldOffset(14)]
			public byte B14;

			[FieldOffset(15)]
			public byte B15;

			public Tag(ulong low, ulong high)
			{
				this = default(Tag);
				Low = low;
				High = high;
			}

			/// <summary>
			/// The tag is written little-endian: on big-endian hosts byte by byte, least significant
			/// first; on little-endian hosts by copying memory, which is already in that order.
			/// </summary>
			public void CopyTo(ArrayView<byte> destination)
			{
				if (!BitConverter.IsLittleEndian)
				{
					destination[0] = B7;
					destination[1] = B6;
					destination[2] = B5;
					destination[3] = B4;
					destination[4] = B3;
					destination[5] = B2;
					destination[6] = B1;
					destination[7] = B0;
					destination[8] = B15;
					destination[9] = B14;
					destination[10] = B13;
					destination[11] = B12;
					destination[12] = B11;
					destination[13] = B10;
					destination[14] = B9;
					destination[15] = B8;
				}
				else
				{
					svatu pinned = (svatu)destination;
					try
					{
						Marshal.StructureToPtr(this, pinned.ajreh(), false);
					}
					finally
					{
						pinned.lcgyf();
					}
				}
			}
		}

		private struct KeyReader
		{
			private ArrayView<byte> source;

			private int byteCount;

			private int offset;

			public KeyReader(ArrayView<byte> key)
			{
				this = default(KeyReader);
				source = key;
				byteCount = key.Length << 8;
				offset = key.Offset;
			}

			/// <summary>
			/// Reads the 8 key bytes at offset + index·8 as a little-endian ulong; indexes 0 and 1
			/// give r, and 2 and 3 give s.
			/// </summary>
			public ulong this[int index]
			{
				get
				{
					int position = offset + index * 8;
					byte[] data = source.Array;
					uint low = (uint)(data[position++] | data[position++] << 8 | data[position++] << 16) | (uint)data[position++] << 24;
					uint high = (uint)(data[position++] | data[position++] << 8) | (uint)data[position++] << 16 | (uint)data[position] << 24;
					return ((ulong)high << 32) | low;
				}
			}

			public int ByteCount
			{
				get
				{
					return byteCount;
				}
			}
		}

		private struct AddResult
		{
			public ulong Sum;

			public ulong Carry;
		}

		private struct Wide
		{
			public ulong Low;

			public ulong High;
		}

		private struct SubtractResult
		{
			public ulong Difference;

			public ulong Borrow;
		}

		private const uint LowWordMask = uint.MaxValue;

		private const int WordShift = 32;

		private const ulong TopLimbMask = 3uL;

		/// <summary>
		/// The complement of TopLimbMask; with it AddBlock splits limb 2 of the product at bit 130
		/// of the whole value.
		/// </summary>
		private const ulong ClearTopLimbMask = 18446744073709551612uL;

		public const int ResidueMask = 3;

		private ulong m_r0;

		private ulong m_r1;

		private ulong m_s0;

		private ulong m_s1;

		private ulong m_h0;

		private ulong m_h1;

		private ulong m_h2;

		private byte[] m_buffer;

		private int m_bufferLength;

		private bool m_finished;

		private Tag m_tag;

		public Poly1305Managed(ArrayView<byte> key)
		{
			SetKey(key);
		}

		public override void Initialize()
		{
		}

		public override bool IsFinished
		{
			get
			{
				return m_finished;
			}
		}

		public override byte[] GetHash()
		{
			byte[] hash = new byte[16];
			// Each call finishes the MAC; after the first call the cached tag is copied again.
			Finish((ArrayView<byte>)hash);
			return hash;
		}

		public override void Reset()
		{
		}

		protected override void UpdateKeyCore(ArrayView<byte> key)
		{
			SetKey(key);
		}

		protected override void ProcessBlockCore(ulong low, ulong high)
		{
			AddBlock(low, high, true);
		}

		protected override void ProcessCore(byte[] buffer, int offset, int count, bool isFinal)
		{
			ProcessInternal(buffer, offset, count, isFinal);
		}

		private void ProcessInternal(byte[] buffer, int offset, int count, bool isFinal)
		{
			ArrayView<byte> input = ArrayViewFactory.FromRange<byte>(buffer, offset, count);
			bool fillsBlock = input.Length + m_bufferLength >= 16;
			// Too little for a block and not final: the input only joins the buffer.
			if (!fillsBlock && !isFinal)
			{
				input.CopyTo(ArrayViewFactory.FromOffset<byte>(m_buffer, m_bufferLength));
				m_bufferLength += input.Length;
				return;
			}
			// Example: with 10 bytes buffered and 20 arriving, 6 complete the buffered block,
			// which is hashed, and the other 14 fall to the remainder step below.
			if (fillsBlock && m_bufferLength > 0)
			{
				int needed = 16 - m_bufferLength;
				input.Slice(0, needed).CopyTo(ArrayViewFactory.FromRange<byte>(m_buffer, m_bufferLength, needed));
				input = input.Slice(needed);
				AddBlocks(ArrayViewFactory.FromRange<byte>(m_buffer, 0, 16), true);
				ClearBuffer();
				m_bufferLength = 0;
			}
			int remainder = input.Length & 0xF;
			if (input.Length >= 16)
			{
				AddBlocks(input.Slice(0, input.Length - remainder), true);
			}
			if (remainder <= 0)
			{
				return;
			}
			// The buffer is zero past m_bufferLength because every flush clears it, so on a final
			// call the tail is hashed as a zero-padded full block with the 2^128 bit set.
			input.Slice(input.Length - remainder, remainder).CopyTo(ArrayViewFactory.FromOffset<byte>(m_buffer, m_bufferLength));
			if (isFinal)
			{
				AddBlocks(ArrayViewFactory.FromRange<byte>(m_buffer, 0, 16), true);
				ClearBuffer();
				m_bufferLength = 0;
				return;
			}
			m_bufferLength += remainder;
		}

		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			jagkb.CheckArrayRange(array, "array", ibStart, "ibStart", cbSize, "cbSize");
			ProcessCore(array, ibStart, cbSize, false);
		}

		protected override byte[] HashFinal()
		{
			return GetHash();
		}

		protected override void FinishCore(ArrayView<byte> output)
		{
			ComputeTag(output);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_buffer != null)
			{
				ClearBuffer();
				// The buffered input is wiped before the array is handed to pqzta.
				affeo<byte>.hevhs.pqzta(m_buffer);
			}
			base.Dispose(disposing);
		}

		private void ClearBuffer()
		{
			Array.Clear(m_buffer, 0, m_buffer.Length);
		}

		private void SetKey(ArrayView<byte> key)
		{
			if (key.Length != 32)
			{
				throw new ArgumentException("Key must have 32 bytes", "key");
			}
			m_finished = false;
			KeyReader reader = new KeyReader(key);
			m_r0 = reader[0] & ClampLow;
			m_r1 = reader[1] & ClampHigh;
			m_s0 = reader[2];
			m_s1 = reader[3];
			m_h0 = 0uL;
			m_h1 = 0uL;
			m_h2 = 0uL;
			// A new key also resets the accumulator and the buffer, and clearing m_finished lets
			// ComputeTag produce a fresh tag.
			m_bufferLength = 0;
			if (m_buffer == null)
			{
				m_buffer = affeo<byte>.hevhs.uxpjx(InputBlockSize);
			}
			ClearBuffer();
		}

		private void AddBlocks(ArrayView<byte> data, bool isFinal)
		{
			PooledUlongArray words = PooledWordArrays.LendUlongs(data.Array, data.Offset, data.Count, true);
			try
			{
				ulong[] values = words.Values;
				int remaining = data.Length / 8;
				int index = 0;
				// When the words are not pooled, reading starts at word data.Offset / 8, otherwise
				// at word 0; each block takes two words, low then high.
				if (!words.IsPooled)
				{
					index = data.Offset / 8;
				}
				while (remaining > 0)
				{
					ulong low = values[index++];
					ulong high = values[index++];
					AddBlock(low, high, isFinal);
					remaining -= 2;
				}
			}
			finally
			{
				words.Release();
			}
		}

		/// <summary>
		/// isFinal true adds 2^128 to the block before it joins h, the bit a full 16-byte block
		/// carries; ComputeTag passes false for a tail that already has its 0x01 marker.
		/// </summary>
		private void AddBlock(ulong low, ulong high, bool isFinal)
		{
			ulong h0 = m_h0;
			ulong h1 = m_h1;
			ulong h2 = m_h2;
			AddResult sum0;
			AddWithCarry(h0, low, 0uL, out sum0);
			h0 = sum0.Sum;
			AddResult sum1;
			AddWithCarry(h1, high, sum0.Carry, out sum1);
			h1 = sum1.Sum;
			if (isFinal)
			{
				h2 += sum1.Carry + 1uL;
			}
			else
			{
				h2 += sum1.Carry;
			}
			// With r = r0 + r1·2^64, the six partial products are summed column by column into
			// four 64-bit limbs of h·r.
			Wide h0r0;
			Multiply64(h0, m_r0, out h0r0);
			Wide h1r0;
			Multiply64(h1, m_r0, out h1r0);
			Wide h2r0;
			Multiply64(h2, m_r0, out h2r0);
			Wide h0r1;
			Multiply64(h0, m_r1, out h0r1);
			Wide h1r1;
			Multiply64(h1, m_r1, out h1r1);
			Wide h2r1;
			Multiply64(h2, m_r1, out h2r1);
			Wide middle;
			AddWide(ref h1r0, ref h0r1, out middle);
			Wide upper;
			AddWide(ref h2r0, ref h1r1, out upper);
			ulong limb0 = h0r0.Low;
			AddResult limb1;
			AddWithCarry(middle.Low, h0r0.High, 0uL, out limb1);
			AddResult limb2;
			AddWithCarry(upper.Low, middle.High, limb1.Carry, out limb2);
			AddResult limb3;
			AddWithCarry(h2r1.Low, upper.High, limb2.Carry, out limb3);
			// Reduction uses 2^130 ≡ 5 mod p. Write the product as L + 2^130·c with L below 2^130;
			// excess, read as a 128-bit number, is 4c, so adding excess and then excess shifted
			// right by two adds 4c + c = 5c to L. The result is only partly reduced, and h2 may
			// hold a small value above 3.
			ulong top = limb2.Sum & TopLimbMask;
			Wide excess;
			excess.Low = limb2.Sum & ClearTopLimbMask;
			excess.High = limb3.Sum;
			AddResult reduced0;
			AddWithCarry(limb0, excess.Low, 0uL, out reduced0);
			AddResult reduced1;
			AddWithCarry(limb1.Sum, excess.High, reduced0.Carry, out reduced1);
			top += reduced1.Carry;
			ShiftRight2(ref excess);
			AddWithCarry(reduced0.Sum, excess.Low, 0uL, out reduced0);
			AddWithCarry(reduced1.Sum, excess.High, reduced0.Carry, out reduced1);
			top += reduced1.Carry;
			m_h0 = reduced0.Sum;
			m_h1 = reduced1.Sum;
			m_h2 = top;
		}

		private void ComputeTag(ArrayView<byte> output)
		{
			if (!m_finished)
			{
				// A buffered tail gets a 0x01 byte after its data and zeros after that, and is
				// then hashed without the 2^128 bit.
				if (m_bufferLength > 0)
				{
					m_buffer[m_bufferLength] = 1;
					AddBlocks((ArrayView<byte>)m_buffer, false);
				}
				// One conditional subtraction of p: if h − p does not borrow, h was at least p and
				// the difference replaces h0 and h1; h2 is not kept because the tag uses only the
				// low 128 bits.
				SubtractResult d0 = SubtractWithBorrow(m_h0, PrimeLow, 0uL);
				SubtractResult d1 = SubtractWithBorrow(m_h1, PrimeMiddle, d0.Borrow);
				SubtractResult d2 = SubtractWithBorrow(m_h2, PrimeHigh, d1.Borrow);
				if (d2.Borrow == 0uL)
				{
					m_h0 = d0.Difference;
					m_h1 = d1.Difference;
				}
				AddResult t0;
				// s is added modulo 2^128: the carry out of t1 is dropped.
				AddWithCarry(m_h0, m_s0, 0uL, out t0);
				AddResult t1;
				AddWithCarry(m_h1, m_s1, t0.Carry, out t1);
				m_tag = new Tag(t0.Sum, t1.Sum);
				m_finished = true;
			}
			m_tag.CopyTo(output);
		}

		private static void AddWithCarry(ulong a, ulong b, ulong carry, out AddResult result)
		{
			result.Sum = a + b + carry;
			// Carry out of bit 63 is set when both top bits of a and b are 1, or when either is 1
			// and the sum's top bit is 0; for a = b = 2^63 the sum wraps to 0 and the carry is 1.
			result.Carry = (a & b | ((a | b) & ~result.Sum)) >> 63;
		}

		private static SubtractResult SubtractWithBorrow(ulong a, ulong b, ulong borrow)
		{
			SubtractResult result = default(SubtractResult);
			ulong difference = a - b - borrow;
			result.Difference = difference;
			// Borrow out of bit 63, by the mirrored rule: for a = 0, b = 1 the difference is 2^64
			// − 1 and the borrow is 1.
			result.Borrow = (~a & b | (~(a ^ b) & result.Difference)) >> 63;
			return result;
		}

		private static void AddWide(ref Wide a, ref Wide b, out Wide result)
		{
			AddResult low;
			AddWithCarry(a.Low, b.Low, 0uL, out low);
			AddResult high;
			AddWithCarry(a.High, b.High, low.Carry, out high);
			result.Low = low.Sum;
			result.High = high.Sum;
		}

		/// <summary>
		/// Schoolbook product of 32-bit halves; carry collects what spills past bit 63 when the low
		/// halves of the middle terms are added to the high half of lowLow.
		/// </summary>
		private static void Multiply64(ulong a, ulong b, out Wide result)
		{
			ulong aLow = a & LowWordMask;
			ulong aHigh = a >> WordShift;
			ulong bLow = b & LowWordMask;
			ulong bHigh = b >> WordShift;
			ulong lowLow = aLow * bLow;
			ulong lowHigh = aLow * bHigh;
			ulong highLow = aHigh * bLow;
			ulong highHigh = aHigh * bHigh;
			ulong carry = ((lowLow >> WordShift) + (lowHigh & LowWordMask) + (highLow & LowWordMask) >> WordShift) & LowWordMask;
			result.Low = lowLow + (lowHigh << WordShift) + (highLow << WordShift);
			result.High = highHigh + (lowHigh >> WordShift) + (highLow >> WordShift) + carry;
		}

		private void ShiftRight2(ref Wide value)
		{
			// Divides the 128-bit value by 4, moving the two low bits of High into the top of Low.
			ulong low = value.Low >> 2 | ((value.High & 3) << 62);
			value.High = value.High >> 2;
			value.Low = low;
		}
	}
}
