namespace pelletro
{
	/// <summary>
	/// Where a Deflate coder is within a block. The decoder starts at LastBlockBit (zero); the encoder
	/// first prepares the block (PrepareBlock).
	/// </summary>
	internal enum DeflateBlockState
	{
		// The last-block bit is next.
		LastBlockBit,
		// A block is to be prepared.
		PrepareBlock,
		// The block type is next.
		BlockType,
		// A stored block's LEN is next.
		StoredLength,
		// A stored block's NLEN is next.
		StoredLengthComplement,
		// A dynamic block's code tables are next.
		DynamicTables,
		// The block's data is next.
		BlockData,
	}

	/// <summary>
	/// Deflate block types, as written in the block's 2 type bits.
	/// </summary>
	internal enum DeflateBlockType
	{
		// Stored.
		Stored = 0,
		// Fixed Huffman codes.
		FixedHuffman = 1,
		// Dynamic Huffman codes.
		DynamicHuffman = 2,
	}

	/// <summary>
	/// Steps of the Deflate decoder within a dynamic header and within Huffman-coded data.
	/// </summary>
	internal enum DeflateDecoderStep
	{
		// HLIT.
		LiteralCodeCount,
		// HDIST.
		DistanceCodeCount,
		// HCLEN.
		CodeLengthCodeCount,
		// The code-length code lengths.
		CodeLengthCodeLengths,
		// A code-length symbol.
		CodeLengthSymbol,
		// Its repeat bits.
		RepeatBits,
		// A literal/length symbol.
		LiteralOrLengthSymbol,
		// Length extra bits.
		LengthExtraBits,
		// A distance symbol.
		DistanceSymbol,
		// Distance extra bits.
		DistanceExtraBits,
		// Copying a match.
		CopyMatch,
	}
}
