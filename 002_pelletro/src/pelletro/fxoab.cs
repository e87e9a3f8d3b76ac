namespace pelletro
{
	/// <summary>
	/// Where a Deflate coder is within a block. The decoder starts at pahjd (zero); the encoder
	/// first prepares the block (ggfce).
	/// </summary>
	internal enum fxoab
	{
		// The last-block bit is next.
		pahjd,
		// A block is to be prepared.
		ggfce,
		// The block type is next.
		oftiv,
		// A stored block's LEN is next.
		uluyl,
		// A stored block's NLEN is next.
		sjfmn,
		// A dynamic block's code tables are next.
		lwaua,
		// The block's data is next.
		ripne,
	}

	/// <summary>
	/// Deflate block types, as written in the block's 2 type bits.
	/// </summary>
	internal enum xgvgx
	{
		// Stored.
		uojsh = 0,
		// Fixed Huffman codes.
		tybkh = 1,
		// Dynamic Huffman codes.
		bhhtz = 2,
	}

	/// <summary>
	/// Steps of the Deflate decoder within a dynamic header and within Huffman-coded data.
	/// </summary>
	internal enum ay
	{
		// HLIT.
		bmphh,
		// HDIST.
		oewoe,
		// HCLEN.
		ripne,
		// The code-length code lengths.
		bmeot,
		// A code-length symbol.
		snnds,
		// Its repeat bits.
		rdphh,
		// A literal/length symbol.
		ocejj,
		// Length extra bits.
		joxst,
		// A distance symbol.
		aaugm,
		// Distance extra bits.
		handu,
		// Copying a match.
		nhwuj,
	}
}
