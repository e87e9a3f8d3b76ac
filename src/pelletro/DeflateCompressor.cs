/*
 * Implements a stepwise DEFLATE encoder: SetInput hands over bytes and flush flags, and ReadOutput
 * drains compressed output into caller buffers of any size, resuming where it stopped. Input
 * smaller than a block is copied into pendingBuffer; once a flush is requested or a full block is
 * available, the caller's array is referenced and State becomes OutputReady. ReadOutput drives a
 * stage machine. It calls PrepareBlock to choose stored, fixed or dynamic Huffman coding, then
 * emits header bits, the tree header and block data through WriteBits, which packs bits
 * least-significant first. EndBlock decides whether to start another block, wait for input or
 * finish, and EndStream is valid only after Finished.
 */
using System;
namespace pelletro
{
	internal partial class DeflateCompressor : IStepwiseCoder
	{
		public const int DefaultCompressionLevel = 6;
		public const int MaxCompressionLevel = 9;
		/// <summary>
		/// Equals the block size the shorter constructors pass; blockSize is both the pendingBuffer
		/// capacity and the largest block PrepareBlock cuts.
		/// </summary>
		public const int DefaultBlockSize = 49152;
		private const int MaxCodeBits = 15;
		private const int MinHuffmanBlockLength = 64;
		private const int DynamicGainThreshold = 512;
		private const int HeaderGainThreshold = 256;
		private const int StoredGainThreshold = 256;
		private const int EmptyBlockCode = 2;
		private const int EmptyBlockBits = 10;
		/// <summary>
		/// Holds bytes from earlier SetInput calls that did not yet fill a block; its bytes always
		/// precede those of inputBuffer in the stream.
		/// </summary>
		private byte[] pendingBuffer;
		private int pendingOffset;
		private int pendingCount;
		/// <summary>
		/// The caller's array from the SetInput call that started output, kept by reference rather
		/// than copied; EndBlock moves its unconsumed tail into pendingBuffer before asking for
		/// more input.
		/// </summary>
		private byte[] inputBuffer;
		private int inputOffset;
		private int inputCount;
		private byte[] outputBuffer;
		private int outputOffset;
		private int outputSpace;
		private int outputWritten;
		/// <summary>
		/// carryBits and carryBitCount hold bits that did not fit in the last output buffer, or a
		/// trailing partial byte; ReadOutput writes them first on its next call.
		/// </summary>
		private int carryBits;
		/// <summary>
		/// Bits already used in outputBuffer[outputOffset]; that byte counts in outputWritten only
		/// once it is complete.
		/// </summary>
		private int bitPosition;
		private int carryBitCount;
		/// <summary>
		/// Match finder output for one block: a literal takes one entry, while a length code above
		/// 256 is followed by its length extra value, distance code and distance extra value, four
		/// entries in all.
		/// </summary>
		private int[] symbols;
		private int[] literalFrequencies;
		private int[] distanceFrequencies;
		private int symbolIndex;
		private int symbolCount;
		/// <summary>
		/// Encoded dynamic tree header: treeHeaderBytes whole bytes followed by treeHeaderBits bits
		/// in the next byte.
		/// </summary>
		private byte[] treeHeader;
		private int treeHeaderBytes;
		private int treeHeaderBits;
		private CoderState state = CoderState.NeedsInput;
		private int blockSize;
		private int blockLength;
		/// <summary>
		/// Bytes not yet emitted, pendingCount plus inputCount; Huffman blocks subtract their
		/// length in PrepareBlock, stored blocks as each byte is copied.
		/// </summary>
		private int totalPending;
		private bool flush;
		private bool syncFlush;
		private bool finish;
		private bool lastBlock;
		/// <summary>
		/// Where ReadOutput resumes inside the current block; together with headerIndex and
		/// symbolStep it lets output stop at any byte.
		/// </summary>
		private DeflateBlockState stage = DeflateBlockState.PrepareBlock;
		private DeflateBlockType blockType = DeflateBlockType.Stored;
		private int[] literalLengths;
		private int[] literalCodes;
		private int[] distanceLengths;
		private int[] distanceCodes;
		private DeflateMatchFinder matcher;
		private int level = 6;
		private bool enhanced;
		private bool configurable;
		private int blockNumber;
		private readonly ILibraryLog logger;
		private int storedRemaining;
		private int storedComplement;
		private int headerIndex;
		private int currentSymbol;
		private DeflateCompressor.SymbolStep symbolStep;
		private enum SymbolStep
		{
			LiteralOrLength,
			LengthExtraBits,
			DistanceCode,
			DistanceExtraBits
		}
		public DeflateCompressor() : this(false, 6, 49152, 9)
		{
		}
		public DeflateCompressor(int compressionLevel) : this(false, compressionLevel, 49152, 9)
		{
		}
		/// <summary>
		/// The shorter constructors pass enhanced mode off, block size 49152 and maximum level 9.
		/// </summary>
		public DeflateCompressor(bool useEnhancedDeflate, int compressionLevel, int blockSize, int maxCompressionLevel) : this(useEnhancedDeflate, compressionLevel, blockSize, maxCompressionLevel, null)
		{
		}
		public int CompressionLevel
		{
			get
			{
				return this.level;
			}
			set
			{
				if (!this.configurable)
				{
					throw new System.InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26386));
				}
				// Levels run from 0 to 9; an existing matcher gets the new value too.
				if (value < 0 || value > 9)
				{
					throw ArgumentErrors.OutOfRange(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(2450), value, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26492));
				}
				this.level = value;
				if (this.matcher != null)
				{
					this.matcher.Level = value;
				}
			}
		}
		public bool UseEnhancedDeflate
		{
			get
			{
				return this.enhanced;
			}
			set
			{
				if (!this.configurable)
				{
					throw new System.InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26598));
				}
				this.enhanced = value;
				if (this.matcher != null)
				{
					this.matcher.UseEnhancedDeflate = value;
				}
			}
		}
		/// <summary>
		/// NeedsInput allows SetInput, OutputReady allows ReadOutput, and Finished allows
		/// EndStream.
		/// </summary>
		public CoderState State
		{
			get
			{
				return this.state;
			}
		}
		public void SetInput(byte[] p0, int p1, int p2, FlushMode p3)
		{
			if (this.state != CoderState.NeedsInput)
			{
				throw new System.InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26698));
			}
			if (p0 == null)
			{
				throw new System.ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26850), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26864));
			}
			if (p1 < 0)
			{
				throw ArgumentErrors.OutOfRange(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13806), p1, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25946));
			}
			if (p2 < 0)
			{
				throw ArgumentErrors.OutOfRange(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13822), p2, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13900));
			}
			if (p1 + p2 > p0.Length)
			{
				throw new System.ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25988));
			}
			// Buffers and the matcher are created lazily, on the first call after construction or
			// Reset.
			if (this.pendingBuffer == null)
			{
				this.pendingBuffer = new byte[this.blockSize];
				this.matcher = new DeflateMatchFinder(this.enhanced, 15, this.enhanced ? 16 : 15, this.level);
			}
			this.totalPending = this.pendingCount + p2;
			// The flags are tested bitwise, so one mode value may set several of them.
			this.syncFlush = ((p3 & FlushMode.SyncFlush) == FlushMode.SyncFlush);
			this.flush = ((p3 & FlushMode.Flush) == FlushMode.Flush);
			this.finish = ((p3 & FlushMode.Finish) == FlushMode.Finish);
			// A flush or a full block starts output at once without copying; otherwise the bytes
			// are buffered and the state stays NeedsInput. Example: blockSize 49152, 30000 pending
			// plus 20000 new gives 50000, so the 20000 bytes are referenced and output begins.
			if (this.flush || this.totalPending >= this.blockSize)
			{
				this.inputBuffer = p0;
				this.inputOffset = p1;
				this.inputCount = p2;
				this.stage = DeflateBlockState.PrepareBlock;
				this.state = CoderState.OutputReady;
			}
			else
			{
				// Fits because pendingCount plus the new bytes is below blockSize in this branch.
				System.Array.Copy(p0, p1, this.pendingBuffer, this.pendingCount, p2);
				this.pendingCount += p2;
			}
			// Level and mode are fixed from the first input until Reset resets the object.
			this.configurable = false;
		}
		/// <summary>
		/// Valid only in OutputReady; returns the bytes written into p0 from p1, where a partial
		/// final byte counts only once complete.
		/// </summary>
		public int ReadOutput(byte[] p0, int p1, int p2)
		{
			if (this.state != CoderState.OutputReady)
			{
				throw new System.InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26924));
			}
			if (p0 == null)
			{
				throw new System.ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27078), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27094));
			}
			if (p1 < 0)
			{
				throw ArgumentErrors.OutOfRange(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13806), p1, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25946));
			}
			if (p2 < 0)
			{
				throw ArgumentErrors.OutOfRange(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13822), p2, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13900));
			}
			if (p1 + p2 > p0.Length)
			{
				throw new System.ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25988));
			}
			this.outputBuffer = p0;
			this.outputOffset = p1;
			this.outputSpace = p2;
			this.outputWritten = 0;
			// The default state marks that no result has been chosen yet; any other state set by
			// the block writers or EndBlock ends the call at once.
			this.state = default(CoderState);
			// Carry from the previous call goes first so the bit stream has no gap; carryBitCount
			// is cleared before WriteBits, which may set it again if space runs out.
			if (this.carryBitCount > 0 && this.outputSpace > 0)
			{
				int count = this.carryBitCount;
				this.carryBitCount = 0;
				this.WriteBits(this.carryBits, count);
			}
			// Each case does one step and continues; a full buffer stops the loop, leaving stage,
			// headerIndex or symbolStep to resume from.
			while (this.outputSpace > 0)
			{
				switch (this.stage)
				{
				case DeflateBlockState.PrepareBlock:
					// blockNumber is -1 after Reset, so the first block logged is 0.
					this.blockNumber++;
					LogHelper.WriteFormat(this.logger, Rebex.LogLevel.Debug, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27156), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27174), new object[]
					{
						this.blockNumber
					});
					this.PrepareBlock();
					this.stage = DeflateBlockState.LastBlockBit;
					continue;
				case DeflateBlockState.LastBlockBit:
					// First header bit; 1 marks the final block of the stream.
					this.WriteBits(this.lastBlock ? 1 : 0, 1);
					LogHelper.WriteFormat(this.logger, Rebex.LogLevel.Debug, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27156), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27218), new object[]
					{
						this.blockNumber,
						this.lastBlock
					});
					this.stage = DeflateBlockState.BlockType;
					continue;
				case DeflateBlockState.BlockType:
					this.WriteBits((int)this.blockType, 2);
					switch (this.blockType)
					{
					case DeflateBlockType.Stored:
						LogHelper.WriteFormat(this.logger, Rebex.LogLevel.Debug, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27156), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27288), new object[]
						{
							this.blockNumber
						});
						this.stage = DeflateBlockState.StoredLength;
						break;
					case DeflateBlockType.FixedHuffman:
						LogHelper.WriteFormat(this.logger, Rebex.LogLevel.Debug, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27156), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27360), new object[]
						{
							this.blockNumber
						});
						this.stage = DeflateBlockState.BlockData;
						break;
					case DeflateBlockType.DynamicHuffman:
						LogHelper.WriteFormat(this.logger, Rebex.LogLevel.Debug, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27156), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27440), new object[]
						{
							this.blockNumber
						});
						this.stage = DeflateBlockState.DynamicTables;
						break;
					default:
						throw new System.InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27524));
					}
					continue;
				case DeflateBlockState.StoredLength:
					// Stored data must start on a byte boundary, so the rest of a partial byte is
					// skipped and that byte is counted.
					if (this.bitPosition != 0)
					{
						this.bitPosition = 0;
						this.outputOffset++;
						this.outputSpace--;
						this.outputWritten++;
					}
					// Alignment may use the last free byte; the length is then written on the next
					// call.
					if (this.outputSpace <= 0)
					{
						continue;
					}
					// LEN then its ones' complement NLEN, 16 bits each; e.g. 1000 bytes give
					// 0x03E8 and 0xFC17.
					this.WriteBits(this.storedRemaining, 16);
					this.stage = DeflateBlockState.StoredLengthComplement;
					continue;
				case DeflateBlockState.StoredLengthComplement:
					this.WriteBits(this.storedComplement, 16);
					this.stage = DeflateBlockState.BlockData;
					continue;
				case DeflateBlockState.DynamicTables:
					this.WriteTreeHeader();
					continue;
				case DeflateBlockState.BlockData:
					switch (this.blockType)
					{
					case DeflateBlockType.Stored:
						this.WriteStoredData();
						break;
					case DeflateBlockType.FixedHuffman:
					case DeflateBlockType.DynamicHuffman:
						this.WriteSymbols();
						break;
					default:
						throw new System.InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27524));
					}
					// Any non-default state set by the writers or EndBlock ends this call.
					if (this.state != default(CoderState))
					{
						return this.outputWritten;
					}
					continue;
				default:
					throw new System.InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27582));
				}
			}
			// Reached when the buffer is full or p2 was 0; output is still due, so the caller must
			// call again.
			this.state = CoderState.OutputReady;
			return this.outputWritten;
		}
		/// <summary>
		/// Valid only once Finished; resets the coder for a new stream and produces no bytes.
		/// </summary>
		public int EndStream()
		{
			if (this.state != CoderState.Finished)
			{
				throw new System.InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27624));
			}
			this.Reset();
			return 0;
		}
		/// <summary>
		/// Drops all buffers and returns to the state that accepts input and settings changes. A
		/// later call to SetInput reallocates lazily.
		/// </summary>
		public void Reset()
		{
			this.pendingBuffer = (this.outputBuffer = null);
			this.inputBuffer = null;
			this.matcher = null;
			this.symbols = (this.literalFrequencies = null);
			this.distanceFrequencies = null;
			this.treeHeader = null;
			this.literalLengths = (this.literalCodes = (this.distanceLengths = null));
			this.distanceCodes = null;
			this.state = CoderState.NeedsInput;
			this.blockNumber = -1;
			this.configurable = true;
		}
		/// <summary>
		/// Packs the low count bits of value least-significant first from bitPosition. Example:
		/// bitPosition 5 and 10 bits: value bits 0-2 fill byte bits 5-7, the byte advances, the
		/// next byte gets value &gt;&gt; 3, and bitPosition ends at 7. outputSpace must be above 0
		/// on entry.
		/// </summary>
		private void WriteBits(int value, int count)
		{
			if (this.bitPosition == 0)
			{
				this.outputBuffer[this.outputOffset] = (byte)value;
			}
			else
			{
				this.outputBuffer[this.outputOffset] |= (byte)(value << this.bitPosition);
			}
			this.bitPosition += count;
			// The test is > 8 so an exact 8 falls through below, which advances without writing
			// another byte.
			while (this.bitPosition > 8)
			{
				this.bitPosition -= 8;
				this.outputOffset++;
				this.outputSpace--;
				this.outputWritten++;
				// When the buffer ends mid-value, the unwritten high bits are kept as carry for
				// the next ReadOutput call.
				if (this.outputSpace == 0)
				{
					// Example: 16 bits from bitPosition 0 with one free byte write the low 8 bits,
					// then carry value >> 8 with carryBitCount 8.
					this.carryBits = value >> (count - this.bitPosition);
					this.carryBitCount = this.bitPosition;
					this.bitPosition = 0;
					return;
				}
				this.outputBuffer[this.outputOffset] = (byte)(value >> (count - this.bitPosition));
			}
			if (this.bitPosition != 8)
			{
				return;
			}
			this.bitPosition = 0;
			this.outputOffset++;
			this.outputSpace--;
			this.outputWritten++;
		}
		/// <summary>
		/// Cuts the next block of up to blockSize bytes, pending ones first, and picks its type by
		/// estimated bit cost. Huffman blocks are tokenized here and their bytes consumed at once;
		/// a stored block leaves the bytes for WriteStoredData to copy.
		/// </summary>
		private void PrepareBlock()
		{
			this.lastBlock = false;
			this.blockLength = System.Math.Min(this.totalPending, this.blockSize);
			int fromInput = this.blockLength - this.pendingCount;
			// Level 0, and a sync flush with nothing pending, go straight to a stored block; the
			// latter is empty and only aligns the stream to a byte.
			if (this.level != 0 && (!this.syncFlush || this.totalPending != 0))
			{
				int extraBits = 0;
				int compressedBits = 0;
				int storedBits = 0;
				// Blocks of 0 to 64 bytes stay fixed Huffman without a cost check, so a finish
				// with no data still yields a block holding only the end code.
				this.symbolIndex = (this.symbolCount = 0);
				this.blockType = DeflateBlockType.FixedHuffman;
				if (this.blockLength > 0)
				{
					if (this.symbols == null)
					{
						// blockSize*4/3 + 4 entries, 65540 for the default 49152.
						this.symbols = new int[this.blockSize * 4 / 3 + 4];
						this.literalFrequencies = new int[286];
						this.distanceFrequencies = new int[32];
					}
					else
					{
						System.Array.Clear(this.literalFrequencies, 0, this.literalFrequencies.Length);
						System.Array.Clear(this.distanceFrequencies, 0, this.distanceFrequencies.Length);
					}
					if (this.pendingCount > 0)
					{
						// FindMatches appends from the given start index and returns the entries
						// added, which the second call adds to symbolCount; it also fills the
						// frequency arrays and updates extraBits, which both cost estimates
						// include.
						this.symbolCount = this.matcher.FindMatches(this.pendingBuffer, this.pendingOffset, this.pendingCount, this.symbols, this.symbolCount, this.literalFrequencies, this.distanceFrequencies, ref extraBits);
					}
					if (fromInput > 0)
					{
						this.symbolCount += this.matcher.FindMatches(this.inputBuffer, this.inputOffset, fromInput, this.symbols, this.symbolCount, this.literalFrequencies, this.distanceFrequencies, ref extraBits);
					}
					if (this.blockLength > 64)
					{
						if (this.literalLengths == null)
						{
							this.literalLengths = new int[286];
							this.literalCodes = new int[286];
							this.distanceLengths = new int[32];
							this.distanceCodes = new int[32];
						}
						else
						{
							System.Array.Clear(this.literalLengths, 0, this.literalLengths.Length);
							System.Array.Clear(this.literalCodes, 0, this.literalCodes.Length);
							System.Array.Clear(this.distanceLengths, 0, this.distanceLengths.Length);
							System.Array.Clear(this.distanceCodes, 0, this.distanceCodes.Length);
						}
						// Symbol 256 ends every block exactly once, so it is counted before rxvyz
						// is called on these frequencies.
						this.literalFrequencies[256] = 1;
						int literalCodeCount = HuffmanCode.rxvyz(this.literalFrequencies, this.literalLengths, this.literalCodes, 15);
						int distanceCodeCount = HuffmanCode.rxvyz(this.distanceFrequencies, this.distanceLengths, this.distanceCodes, 15);
						// Shift binds looser than +, so this is (blockLength + 5) * 8; e.g. 1000
						// bytes give 8040 bits.
						storedBits = (this.blockLength + 5 << 3);
						// The fixed cost uses the same tables WriteSymbols passes as bit counts
						// for fixed blocks; the dynamic cost below uses the lengths just filled.
						compressedBits = extraBits + DeflateCompressor.WeightedSum(this.literalFrequencies, HuffmanCode.sdyxo) + DeflateCompressor.WeightedSum(this.distanceFrequencies, HuffmanCode.bmdya);
						int dynamicBits = extraBits + DeflateCompressor.WeightedSum(this.literalFrequencies, this.literalLengths) + DeflateCompressor.WeightedSum(this.distanceFrequencies, this.distanceLengths);
						// The header is built only if dynamic codes save over 512 bits, and used
						// only if over 256 remain after its bits. Example: fixed 9000, dynamic
						// 8000, header 800 gives 8800, not below 8744, so the block stays fixed.
						if (dynamicBits < compressedBits - 512)
						{
							if (this.treeHeader == null)
							{
								this.treeHeader = new byte[256];
							}
							else
							{
								System.Array.Clear(this.treeHeader, 0, this.treeHeader.Length);
							}
							HuffmanCode.fvinl(this.treeHeader, out this.treeHeaderBytes, out this.treeHeaderBits, this.literalLengths, literalCodeCount, this.distanceLengths, distanceCodeCount);
							dynamicBits += (this.treeHeaderBytes << 3) + this.treeHeaderBits;
							if (dynamicBits < compressedBits - 256)
							{
								this.blockType = DeflateBlockType.DynamicHuffman;
								compressedBits = dynamicBits;
							}
						}
					}
				}
				// A Huffman block is kept if short or more than 256 bits smaller than stored;
				// otherwise control falls through to a stored block over the same bytes.
				if (this.blockLength <= 64 || compressedBits < storedBits - 256)
				{
					if (this.pendingCount > this.blockLength)
					{
						this.pendingCount -= this.blockLength;
						this.pendingOffset += this.blockLength;
					}
					else
					{
						this.inputOffset += fromInput;
						this.inputCount -= fromInput;
						this.pendingOffset = (this.pendingCount = 0);
					}
					// Huffman blocks consume their bytes here, so lastBlock is known before its
					// header bit is written.
					this.totalPending -= this.blockLength;
					if (this.totalPending == 0 && this.finish)
					{
						this.lastBlock = true;
					}
					return;
				}
			}
			this.blockType = DeflateBlockType.Stored;
			// The 16-bit length field caps a stored block at 65535 bytes.
			this.blockLength = System.Math.Min(this.blockLength, 65535);
			this.storedRemaining = this.blockLength;
			this.storedComplement = ~this.storedRemaining;
			// Final only if this block covers every remaining byte; totalPending drops later, in
			// WriteStoredData.
			if (this.totalPending == this.blockLength && this.finish)
			{
				this.lastBlock = true;
			}
		}
		/// <summary>
		/// Sums counts[i] * weights[i] over counts.Length entries; weights must be at least that
		/// long.
		/// </summary>
		private static int WeightedSum(int[] counts, int[] weights)
		{
			int sum = 0;
			for (int index = 0; index != counts.Length; index++)
			{
				sum += counts[index] * weights[index];
			}
			return sum;
		}
		/// <summary>
		/// Emits treeHeader through WriteBits, resuming at headerIndex after a full buffer, then
		/// moves to BlockData. headerIndex advances even when WriteBits stopped mid-value, because
		/// the rest is already in carry.
		/// </summary>
		private void WriteTreeHeader()
		{
			while (this.outputSpace > 0)
			{
				if (this.headerIndex < this.treeHeaderBytes)
				{
					this.WriteBits(this.treeHeader[this.headerIndex], 8);
				}
				else if (this.headerIndex == this.treeHeaderBytes && this.treeHeaderBits > 0)
				{
					this.WriteBits(this.treeHeader[this.headerIndex], this.treeHeaderBits);
				}
				else
				{
					this.headerIndex = 0;
					this.stage = DeflateBlockState.BlockData;
					return;
				}
				this.headerIndex++;
			}
		}
		/// <summary>
		/// Copies raw bytes, pending before input, as far as both storedRemaining and free space
		/// allow; CopyToOutput does not count bytes, so outputWritten is raised here.
		/// </summary>
		private void WriteStoredData()
		{
			int remaining = System.Math.Min(this.storedRemaining, this.outputSpace);
			int copied = 0;
			if (this.pendingCount > 0)
			{
				copied = this.CopyToOutput(this.pendingBuffer, ref this.pendingOffset, ref this.pendingCount, remaining);
				remaining -= copied;
			}
			if (remaining > 0)
			{
				copied += this.CopyToOutput(this.inputBuffer, ref this.inputOffset, ref this.inputCount, remaining);
			}
			this.storedRemaining -= copied;
			this.totalPending -= copied;
			this.outputWritten += copied;
			// A finished block goes to EndBlock; otherwise the buffer is full and the caller must
			// read again.
			if (this.storedRemaining == 0)
			{
				this.EndBlock();
				return;
			}
			this.state = CoderState.OutputReady;
		}
		/// <summary>
		/// Copies min(count, max) bytes into the output, advancing the caller's offset and count by
		/// reference; an exhausted source gets offset 0. Returns the number copied.
		/// </summary>
		private int CopyToOutput(byte[] source, ref int offset, ref int count, int max)
		{
			if (count > max)
			{
				System.Array.Copy(source, offset, this.outputBuffer, this.outputOffset, max);
				offset += max;
				count -= max;
			}
			else
			{
				max = count;
				System.Array.Copy(source, offset, this.outputBuffer, this.outputOffset, max);
				offset = 0;
				count = 0;
			}
			this.outputOffset += max;
			this.outputSpace -= max;
			return max;
		}
		/// <summary>
		/// Writes one symbols entry per step, from fixed tables or the block's dynamic codes, with
		/// symbolStep recording which part of a match comes next. At index symbolCount it writes
		/// end code 256, and the step at symbolCount + 1 ends the block.
		/// </summary>
		private void WriteSymbols()
		{
			while (this.outputSpace > 0)
			{
				switch (this.symbolStep)
				{
				case DeflateCompressor.SymbolStep.LiteralOrLength:
					if (this.symbolIndex < this.symbolCount)
					{
						this.currentSymbol = this.symbols[this.symbolIndex];
						if (this.blockType == DeflateBlockType.FixedHuffman)
						{
							this.WriteBits(HuffmanCode.ffzew[this.currentSymbol], HuffmanCode.sdyxo[this.currentSymbol]);
						}
						else
						{
							this.WriteBits(this.literalCodes[this.currentSymbol], this.literalLengths[this.currentSymbol]);
						}
						// Codes above 256 are lengths, followed by three more entries.
						if (this.currentSymbol > 256)
						{
							this.symbolStep = DeflateCompressor.SymbolStep.LengthExtraBits;
						}
					}
					else if (this.symbolIndex == this.symbolCount)
					{
						if (this.blockType == DeflateBlockType.FixedHuffman)
						{
							this.WriteBits(HuffmanCode.ffzew[256], HuffmanCode.sdyxo[256]);
						}
						else
						{
							this.WriteBits(this.literalCodes[256], this.literalLengths[256]);
						}
					}
					else
					{
						this.EndBlock();
						return;
					}
					break;
				case DeflateCompressor.SymbolStep.LengthExtraBits:
				{
					int extraBitCount;
					// In enhanced mode length code 285 carries 16 extra bits instead of the table
					// value.
					if (this.enhanced && this.currentSymbol == 285)
					{
						extraBitCount = 16;
					}
					else
					{
						// The table is indexed from the first length code, 257.
						extraBitCount = DeflateMatchFinder.LengthExtraBits[this.currentSymbol - 257];
					}
					if (extraBitCount > 0)
					{
						this.WriteBits(this.symbols[this.symbolIndex], extraBitCount);
					}
					this.symbolStep = DeflateCompressor.SymbolStep.DistanceCode;
					break;
				}
				case DeflateCompressor.SymbolStep.DistanceCode:
					this.currentSymbol = this.symbols[this.symbolIndex];
					if (this.blockType == DeflateBlockType.FixedHuffman)
					{
						this.WriteBits(HuffmanCode.svkrd[this.currentSymbol], HuffmanCode.bmdya[this.currentSymbol]);
					}
					else
					{
						this.WriteBits(this.distanceCodes[this.currentSymbol], this.distanceLengths[this.currentSymbol]);
					}
					this.symbolStep = DeflateCompressor.SymbolStep.DistanceExtraBits;
					break;
				case DeflateCompressor.SymbolStep.DistanceExtraBits:
				{
					int extraBitCount = DeflateMatchFinder.DistanceExtraBits[this.currentSymbol];
					if (extraBitCount > 0)
					{
						this.WriteBits(this.symbols[this.symbolIndex], extraBitCount);
					}
					this.symbolStep = DeflateCompressor.SymbolStep.LiteralOrLength;
					break;
				}
				}
				this.symbolIndex++;
			}
			this.state = CoderState.OutputReady;
		}
		/// <summary>
		/// Decides what follows a block. With nothing left it finishes, completes a flush or sync
		/// flush, or waits; with bytes left it starts another block under a flush or when a full
		/// block remains, else buffers the rest.
		/// </summary>
		private void EndBlock()
		{
			if (this.totalPending == 0)
			{
				if (this.finish)
				{
					this.state = CoderState.Finished;
					// The final partial byte is counted as written, with its unused bits as
					// padding.
					if (this.bitPosition <= 0)
					{
						return;
					}
					this.bitPosition = 0;
					this.outputOffset++;
					this.outputSpace--;
					this.outputWritten++;
					return;
				}
				if (this.syncFlush)
				{
					// A sync flush must end on a byte boundary. At bitPosition 6 the 10-bit empty
					// fixed block (value 2: non-final bit, type 01, seven-zero end code) ends
					// exactly on one, 6 + 10 = 16; otherwise PrepareBlock adds an empty stored
					// block, which aligns itself.
					if (this.bitPosition == 0 || (10 + this.bitPosition) % 8 == 0)
					{
						if (this.bitPosition > 0)
						{
							this.WriteBits(2, 10);
						}
						// If the empty block overflowed into carry, that rest must be emitted
						// before new input is accepted.
						if (this.carryBitCount > 0)
						{
							this.state = CoderState.OutputReady;
							return;
						}
						this.state = CoderState.NeedsInput;
						return;
					}
					this.stage = DeflateBlockState.PrepareBlock;
					return;
				}
				this.state = CoderState.NeedsInput;
				if (this.bitPosition <= 0)
				{
					return;
				}
				// A plain flush fills the current byte with the low bits of the same empty block
				// and carries the rest. Example: bitPosition 3: 5 bits go now, and 2 >> 5 = 0 is
				// carried as 5 bits.
				if (this.flush)
				{
					int padding = 8 - this.bitPosition;
					this.WriteBits(2, padding);
					this.carryBits = 2 >> padding;
					this.carryBitCount = 10 - padding;
					return;
				}
				// The partial byte is moved into carry, so the next ReadOutput call writes it first.
				this.carryBits = this.outputBuffer[this.outputOffset];
				this.carryBitCount = this.bitPosition;
				this.bitPosition = 0;
				return;
			}
			// Bytes remain: another block follows now under a flush or when a full block is
			// available.
			if (this.flush || this.totalPending >= this.blockSize)
			{
				this.stage = DeflateBlockState.PrepareBlock;
				return;
			}
			// Otherwise the leftover, below one block, moves to the front of pendingBuffer so
			// inputBuffer is no longer read, and the partial byte is carried as above.
			this.state = CoderState.NeedsInput;
			if (this.bitPosition > 0)
			{
				this.carryBits = this.outputBuffer[this.outputOffset];
				this.carryBitCount = this.bitPosition;
				this.bitPosition = 0;
			}
			if (this.pendingCount > 0)
			{
				System.Array.Copy(this.pendingBuffer, this.pendingOffset, this.pendingBuffer, 0, this.pendingCount);
				this.pendingOffset = 0;
				System.Array.Copy(this.inputBuffer, this.inputOffset, this.pendingBuffer, this.pendingCount, this.inputCount);
			}
			else
			{
				System.Array.Copy(this.inputBuffer, this.inputOffset, this.pendingBuffer, 0, this.inputCount);
			}
			this.inputCount = 0;
			// pendingCount plus inputCount equaled totalPending, so now all of it is pending.
			this.pendingCount = this.totalPending;
		}
	}
}
