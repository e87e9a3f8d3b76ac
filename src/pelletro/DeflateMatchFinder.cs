namespace pelletro
{
	using System;
	using System.Linq;

	/// <summary>
	/// The Deflate compressor's match finder. It turns data into symbols for DeflateCompressor: a literal is
	/// one entry (the byte), a match four (length symbol 257-285, length extra value, distance
	/// code, distance extra value). The bytes of earlier calls stay in a window, so matches may
	/// reach back into them.
	/// </summary>
	internal class DeflateMatchFinder
	{
		private const int MinMatch = 3;

		/// <summary>
		/// Extra bits of the length symbols 257-285: the decoder's for 257-284 and 0 for 285.
		/// </summary>
		internal static readonly int[] LengthExtraBits = DeflateDecompressor.LengthExtraBits.Concat(new int[] { 0 }).ToArray();

		/// <summary>
		/// Extra bits of the distance codes 0-31 (30 and 31 are the enhanced variant's).
		/// </summary>
		internal static readonly int[] DistanceExtraBits = DeflateDecompressor.DistanceExtraBits;

		// How many earlier positions a search tries, by level 1-9.
		private static readonly int[] ChainLengths = new int[] { 4, 8, 16, 32, 64, 128, 256, 1024, 4096 };

		private readonly int hashBits;
		private readonly int windowSize;
		private int level;
		private bool enhanced;

		// The window's bytes and then the new data; positions below hashed are in the hash chains.
		private byte[] data = new byte[0];
		private int length;
		private int hashed;
		private int[] head;
		private int[] previous = new int[0];

		public DeflateMatchFinder(bool enhanced, int hashBits, int windowBits, int level)
		{
			this.enhanced = enhanced;
			this.hashBits = hashBits;
			this.windowSize = 1 << windowBits;
			this.level = level;
			head = new int[1 << hashBits];
			for (int i = 0; i < head.Length; i++)
				head[i] = -1;
		}

		public int Level
		{
			get { return level; }
			set { level = value; }
		}

		public bool UseEnhancedDeflate
		{
			get { return enhanced; }
			set { enhanced = value; }
		}

		/// <summary>
		/// Matches count bytes of source, adding their symbols at symbols[index], counting them in
		/// the frequencies and their extra bits in extraBits. Returns how many entries it added.
		/// </summary>
		public int FindMatches(byte[] source, int offset, int count, int[] symbols, int index, int[] literalFrequencies, int[] distanceFrequencies, ref int extraBits)
		{
			int first = index;
			Append(source, offset, count);
			int maxLength = enhanced ? 65538 : 258;
			int position = length - count;
			while (position < length)
			{
				Hash(position);
				int distance;
				int matchLength = FindMatch(position, Math.Min(maxLength, length - position), out distance);
				if (matchLength < MinMatch)
				{
					symbols[index++] = data[position];
					literalFrequencies[data[position]]++;
					position++;
					continue;
				}
				int code;
				int extra;
				if (matchLength == 258 && !enhanced)
				{
					code = 28;
					extra = 0;
				}
				else if (matchLength > 258)
				{
					code = 28;
					extra = matchLength - 3;
				}
				else
				{
					code = Find(DeflateDecompressor.LengthBase, 28, matchLength);
					extra = matchLength - DeflateDecompressor.LengthBase[code];
				}
				symbols[index++] = 257 + code;
				symbols[index++] = extra;
				literalFrequencies[257 + code]++;
				extraBits += code == 28 && enhanced ? 16 : LengthExtraBits[code];
				int distanceCode = Find(DeflateDecompressor.DistanceBase, DeflateDecompressor.DistanceBase.Length, distance);
				symbols[index++] = distanceCode;
				symbols[index++] = distance - DeflateDecompressor.DistanceBase[distanceCode];
				distanceFrequencies[distanceCode]++;
				extraBits += DistanceExtraBits[distanceCode];
				for (int end = position + matchLength; position < end; position++)
					Hash(position);
			}
			return index - first;
		}

		/// <summary>
		/// The last entry of table at or below value.
		/// </summary>
		private static int Find(int[] table, int count, int value)
		{
			int i = count - 1;
			while (table[i] > value)
				i--;
			return i;
		}

		/// <summary>
		/// Keeps the window's last windowSize bytes in front of the new ones.
		/// </summary>
		private void Append(byte[] source, int offset, int count)
		{
			int keep = Math.Min(length, windowSize);
			int drop = length - keep;
			if (keep + count > data.Length)
			{
				byte[] grown = new byte[keep + count + windowSize];
				Array.Copy(data, drop, grown, 0, keep);
				int[] grownPrevious = new int[grown.Length];
				Array.Copy(previous, drop, grownPrevious, 0, Math.Max(0, Math.Min(keep, previous.Length - drop)));
				data = grown;
				previous = grownPrevious;
			}
			else if (drop > 0)
			{
				Array.Copy(data, drop, data, 0, keep);
				Array.Copy(previous, drop, previous, 0, keep);
			}
			if (drop > 0)
			{
				for (int i = 0; i < head.Length; i++)
					head[i] = head[i] >= drop ? head[i] - drop : -1;
				for (int i = 0; i < keep; i++)
					previous[i] = previous[i] >= drop ? previous[i] - drop : -1;
				hashed -= drop;
			}
			Array.Copy(source, offset, data, keep, count);
			length = keep + count;
		}

		/// <summary>
		/// Enters every position up to and including this one that has 3 bytes into the chains.
		/// </summary>
		private void Hash(int position)
		{
			for (; hashed <= position && hashed + MinMatch <= length; hashed++)
			{
				int key = HashAt(hashed);
				previous[hashed] = head[key];
				head[key] = hashed;
			}
		}

		private int HashAt(int position)
		{
			int value = (data[position] << 16) | (data[position + 1] << 8) | data[position + 2];
			return (int)(((uint)value * 2654435761u) >> (32 - hashBits));
		}

		/// <summary>
		/// The longest earlier match of up to max bytes at position, within the window.
		/// </summary>
		private int FindMatch(int position, int max, out int distance)
		{
			distance = 0;
			if (max < MinMatch || hashed <= position)
				return 0;
			int best = 0;
			int tries = ChainLengths[Math.Max(1, Math.Min(level, 9)) - 1];
			for (int candidate = previous[position]; candidate >= 0 && position - candidate <= windowSize && tries-- > 0; candidate = previous[candidate])
			{
				if (data[candidate + best] != data[position + best])
					continue;
				int matched = 0;
				while (matched < max && data[candidate + matched] == data[position + matched])
					matched++;
				if (matched > best)
				{
					best = matched;
					distance = position - candidate;
					if (best == max)
						break;
				}
			}
			return best;
		}
	}
}
