namespace pelletro
{
	using System;

	/// <summary>
	/// A Deflate Huffman code. An instance decodes: codes up to ulaoq bits resolve in the primary
	/// table (xpdsr lengths, vivee symbols, indexed by the next ulaoq bits), longer ones in the
	/// secondary table of their primary entry (zcgaf lengths, oubtz symbols, indexed by the louik
	/// bits above). The static members build codes for the encoder: canonical codes stored
	/// bit-reversed, since Deflate writes them from the first bit on.
	/// </summary>
	internal class HuffmanCode
	{
		private const int PrimaryBits = 9;

		/// <summary>
		/// The order the code-length code lengths are sent in.
		/// </summary>
		internal static readonly int[] vmmdh = new int[] { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };

		// Fixed literal/length code: lengths (sdyxo) and codes (ffzew).
		internal static readonly int[] sdyxo;
		internal static readonly int[] ffzew;

		// Fixed distance code: lengths (bmdya) and codes (svkrd).
		internal static readonly int[] bmdya;
		internal static readonly int[] svkrd;

		internal static readonly HuffmanCode gkzyh;
		internal static readonly HuffmanCode fexio;

		internal int rbqei;
		internal int[] xpdsr;
		internal int[] vivee;
		internal int ulaoq;
		internal int louik;
		internal int[][] zcgaf;
		internal int[][] oubtz;
		private int maxLength;

		static HuffmanCode()
		{
			sdyxo = new int[288];
			for (int i = 0; i < 288; i++)
				sdyxo[i] = i < 144 ? 8 : i < 256 ? 9 : i < 280 ? 7 : 8;
			ffzew = new int[288];
			BuildCodes(sdyxo, ffzew, 288);
			bmdya = new int[32];
			for (int i = 0; i < 32; i++)
				bmdya[i] = 5;
			svkrd = new int[32];
			BuildCodes(bmdya, svkrd, 32);
			gkzyh = new HuffmanCode(sdyxo, 288);
			fexio = new HuffmanCode(bmdya, 32);
		}

		public HuffmanCode(int[] lengths, int count) : this(lengths, 0, count)
		{
		}

		public HuffmanCode(int[] lengths, int start, int count)
		{
			int[] codes = new int[count];
			int[] own = new int[count];
			Array.Copy(lengths, start, own, 0, count);
			BuildCodes(own, codes, count);
			for (int i = 0; i < count; i++)
				maxLength = Math.Max(maxLength, own[i]);
			ulaoq = Math.Max(1, Math.Min(maxLength, PrimaryBits));
			rbqei = (1 << ulaoq) - 1;
			xpdsr = new int[1 << ulaoq];
			vivee = new int[1 << ulaoq];
			if (maxLength > ulaoq)
			{
				louik = (1 << (maxLength - ulaoq)) - 1;
				zcgaf = new int[1 << ulaoq][];
				oubtz = new int[1 << ulaoq][];
			}
			for (int symbol = 0; symbol < count; symbol++)
			{
				int length = own[symbol];
				if (length == 0)
					continue;
				int code = codes[symbol];
				if (length <= ulaoq)
				{
					for (int index = code; index < xpdsr.Length; index += 1 << length)
					{
						xpdsr[index] = length;
						vivee[index] = symbol;
					}
					continue;
				}
				int primary = code & rbqei;
				if (zcgaf[primary] == null)
				{
					zcgaf[primary] = new int[louik + 1];
					oubtz[primary] = new int[louik + 1];
				}
				for (int index = code >> ulaoq; index <= louik; index += 1 << (length - ulaoq))
				{
					zcgaf[primary][index] = length;
					oubtz[primary][index] = symbol;
				}
			}
		}

		/// <summary>
		/// Decodes one symbol from the low bits of bitBuffer and removes its code. Returns -1, taking
		/// nothing, when fewer bits are buffered than the code needs; an invalid code throws.
		/// </summary>
		public int rdywm(ref int bitBuffer, ref int bitCount)
		{
			int index = bitBuffer & rbqei;
			int length = xpdsr[index];
			int symbol = vivee[index];
			if (length == 0)
			{
				if (zcgaf == null || zcgaf[index] == null)
				{
					if (bitCount < ulaoq)
						return -1;
					throw new InvalidCompressedDataException(TextHelper.Format("Invalid Huffman code; code={0:X}", index));
				}
				int subIndex = (bitBuffer >> ulaoq) & louik;
				length = zcgaf[index][subIndex];
				symbol = oubtz[index][subIndex];
				if (length == 0)
				{
					if (bitCount < maxLength)
						return -1;
					throw new InvalidCompressedDataException(TextHelper.Format("Invalid Huffman code; code={0:X}", bitBuffer & ((1 << maxLength) - 1)));
				}
			}
			if (length > bitCount)
				return -1;
			bitBuffer >>= length;
			bitCount -= length;
			return symbol;
		}

		/// <summary>
		/// Gives each symbol its canonical code of its length (RFC 1951, 3.2.2), bit-reversed.
		/// </summary>
		private static void BuildCodes(int[] lengths, int[] codes, int count)
		{
			int[] lengthCounts = new int[17];
			for (int i = 0; i < count; i++)
				lengthCounts[lengths[i]]++;
			lengthCounts[0] = 0;
			int[] next = new int[17];
			int code = 0;
			for (int bits = 1; bits <= 16; bits++)
			{
				code = (code + lengthCounts[bits - 1]) << 1;
				next[bits] = code;
			}
			for (int i = 0; i < count; i++)
			{
				int length = lengths[i];
				if (length == 0)
					continue;
				int value = next[length]++;
				int reversed = 0;
				for (int bit = 0; bit < length; bit++)
				{
					reversed = (reversed << 1) | (value & 1);
					value >>= 1;
				}
				codes[i] = reversed;
			}
		}

		/// <summary>
		/// Builds a Huffman code of at most maxBits bits for the symbols of nonzero frequency, into
		/// lengths and codes. Returns the number of codes to send: up to the last used symbol, at
		/// least one. A lone symbol gets a 1-bit code.
		/// </summary>
		internal static int rxvyz(int[] frequencies, int[] lengths, int[] codes, int maxBits)
		{
			int count = frequencies.Length;
			int[] weights = (int[])frequencies.Clone();
			while (true)
			{
				Array.Clear(lengths, 0, count);
				if (BuildLengths(weights, lengths) <= maxBits)
					break;
				// Too deep: flattening the weights (keeping each above zero) shortens the longest
				// codes, and the next pass tries again.
				for (int i = 0; i < count; i++)
				{
					if (weights[i] > 0)
						weights[i] = (weights[i] >> 1) | 1;
				}
			}
			BuildCodes(lengths, codes, count);
			int used = 1;
			for (int i = 0; i < count; i++)
			{
				if (lengths[i] > 0)
					used = i + 1;
			}
			return used;
		}

		/// <summary>
		/// Plain Huffman lengths by merging the two lightest nodes until one is left; returns the
		/// longest length.
		/// </summary>
		private static int BuildLengths(int[] weights, int[] lengths)
		{
			int count = weights.Length;
			long[] nodeWeight = new long[2 * count];
			int[] parent = new int[2 * count];
			bool[] merged = new bool[2 * count];
			int nodes = 0;
			int[] leaf = new int[count];
			for (int i = 0; i < count; i++)
			{
				if (weights[i] > 0)
				{
					leaf[nodes] = i;
					nodeWeight[nodes++] = weights[i];
				}
			}
			if (nodes == 0)
				return 0;
			if (nodes == 1)
			{
				lengths[leaf[0]] = 1;
				return 1;
			}
			int leaves = nodes;
			for (int left = leaves - 1; left > 0; left--)
			{
				int first = Lightest(nodeWeight, merged, nodes, -1);
				int second = Lightest(nodeWeight, merged, nodes, first);
				merged[first] = merged[second] = true;
				parent[first] = parent[second] = nodes;
				nodeWeight[nodes++] = nodeWeight[first] + nodeWeight[second];
			}
			int longest = 0;
			for (int i = 0; i < leaves; i++)
			{
				int depth = 0;
				for (int node = i; node != nodes - 1; node = parent[node])
					depth++;
				lengths[leaf[i]] = depth;
				longest = Math.Max(longest, depth);
			}
			return longest;
		}

		private static int Lightest(long[] weights, bool[] merged, int nodes, int except)
		{
			int best = -1;
			for (int i = 0; i < nodes; i++)
			{
				if (!merged[i] && i != except && (best < 0 || weights[i] < weights[best]))
					best = i;
			}
			return best;
		}

		/// <summary>
		/// Writes a dynamic block's code tables (HLIT, HDIST, HCLEN, the code-length code and the
		/// run-length coded lengths) into header from its first bit: bytes whole bytes, then bits
		/// more.
		/// </summary>
		internal static void fvinl(byte[] header, out int bytes, out int bits, int[] literalLengths, int literalCount, int[] distanceLengths, int distanceCount)
		{
			int total = literalCount + distanceCount;
			int[] all = new int[total];
			Array.Copy(literalLengths, 0, all, 0, literalCount);
			Array.Copy(distanceLengths, 0, all, literalCount, distanceCount);
			// Run-length coding: 16 repeats the previous length 3-6 times, 17 and 18 give 3-10 and
			// 11-138 zeros; each entry is a symbol and its repeat value.
			int[] runs = new int[2 * total];
			int runCount = 0;
			int[] frequencies = new int[19];
			for (int i = 0; i < total;)
			{
				int length = all[i];
				int run = 1;
				while (i + run < total && all[i + run] == length)
					run++;
				if (length == 0 && run >= 3)
				{
					run = Math.Min(run, 138);
					runs[runCount++] = run >= 11 ? 18 : 17;
					runs[runCount++] = run >= 11 ? run - 11 : run - 3;
				}
				else if (length != 0 && run >= 4)
				{
					run = Math.Min(run, 7);
					runs[runCount++] = length;
					runs[runCount++] = 0;
					frequencies[length]++;
					runs[runCount++] = 16;
					runs[runCount++] = run - 4;
				}
				else
				{
					run = 1;
					runs[runCount++] = length;
					runs[runCount++] = 0;
				}
				frequencies[runs[runCount - 2]]++;
				i += run;
			}
			int[] codeLengths = new int[19];
			int[] codes = new int[19];
			rxvyz(frequencies, codeLengths, codes, 7);
			int sent = 19;
			while (sent > 4 && codeLengths[vmmdh[sent - 1]] == 0)
				sent--;
			int position = 0;
			Put(header, ref position, literalCount - 257, 5);
			Put(header, ref position, distanceCount - 1, 5);
			Put(header, ref position, sent - 4, 4);
			for (int i = 0; i < sent; i++)
				Put(header, ref position, codeLengths[vmmdh[i]], 3);
			for (int i = 0; i < runCount; i += 2)
			{
				int symbol = runs[i];
				Put(header, ref position, codes[symbol], codeLengths[symbol]);
				if (symbol >= 16)
					Put(header, ref position, runs[i + 1], symbol == 16 ? 2 : symbol == 17 ? 3 : 7);
			}
			bytes = position >> 3;
			bits = position & 7;
		}

		private static void Put(byte[] buffer, ref int position, int value, int count)
		{
			for (int i = 0; i < count; i++, position++)
			{
				if (((value >> i) & 1) != 0)
					buffer[position >> 3] |= (byte)(1 << (position & 7));
			}
		}
	}
}
