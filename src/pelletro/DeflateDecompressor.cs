/*
 * Decompresses a raw Deflate bit stream in steps. The caller hands over input with SetInput, pulls
 * decoded bytes with ReadOutput until State reports Finished, then calls EndStream to learn how
 * many input bytes went unused. ReadOutput drives a block-level state machine and passes block
 * contents to ReadStoredBlock, ReadDynamicHeader or ReadHuffmanBlock, which uses DecodeFast while
 * enough input is buffered. All of them share one bit buffer filled least significant bit first
 * and keep their progress in fields, so each can stop partway and resume on the next call. Calls
 * must follow the state: SetInput only in NeedsInput, ReadOutput only in OutputReady, EndStream
 * only in Finished.
 */
namespace pelletro
{
    using Rebex;
    using System;

    internal partial class DeflateDecompressor : IDecompressor, IStepwiseCoder
    {
        
        /// <summary>
        /// BitMasks[n] has the low n bits set, for n from 0 to 16, and is filled by the static
        /// constructor. Example: BitMasks[3] is 7, so bitBuffer &amp; BitMasks[3] takes the next
        /// three extra bits.
        /// </summary>
        private static readonly int[] BitMasks;


        /// <summary>
        /// Base match length for literal/length symbols 257 to 284, indexed by symbol minus 257.
        /// Symbol 285 is handled separately. Example: symbol 269 maps to index 12, base 19, and
        /// with 2 extra bits gives lengths 19 to 22.
        /// </summary>
        internal static readonly int[] LengthBase = new int[] { 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 0x11, 0x13, 0x17, 0x1b, 0x1f, 
            0x23, 0x2b, 0x33, 0x3b, 0x43, 0x53, 0x63, 0x73, 0x83, 0xa3, 0xc3, 0xe3 };

        /// <summary>
        /// Extra bits read after each length symbol, in LengthBase order. SetLength computes the
        /// same values as (code - 261) &gt;&gt; 2 instead of reading this table. For example, code
        /// 265 gives 1.
        /// </summary>
        internal static readonly int[] LengthExtraBits = new int[] { 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 
            3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5 }; 

        /// <summary>
        /// Base match distance per distance symbol. Entries 30 and 31 are reachable only in
        /// enhanced mode, where the header limit and SetDistance allow codes up to 31. Example:
        /// symbol 6 has base 9 and 2 extra bits, covering distances 9 to 12.
        /// </summary>
        internal static readonly int[] DistanceBase = new int[] { 
            1, 2, 3, 4, 5, 7, 9, 13, 0x11, 0x19, 0x21, 0x31, 0x41, 0x61, 0x81, 0xc1, 
            0x101, 0x181, 0x201, 0x301, 0x401, 0x601, 0x801, 0xc01, 0x1001, 0x1801, 0x2001, 0x3001, 0x4001, 0x6001, 0x8001, 0xc001
         };

        /// <summary>
        /// Extra bits after each distance symbol. For codes from 4 upward this equals (code - 2)
        /// &gt;&gt; 1, which is how SetDistance computes it. Codes 0 to 3 need none.
        /// </summary>
        internal static readonly int[] DistanceExtraBits = new int[] { 
            0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 
            7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13, 14, 14
         };
        /// <summary>
        /// Input chunk given to SetInput, read in place. inputOffset is the next unread byte and
        /// inputCount how many bytes remain from there.
        /// </summary>
        private byte[] inputBuffer;
        private int inputOffset;
        private int inputCount;
        /// <summary>
        /// Pending input bits, least significant first, with bitCount giving how many are valid.
        /// Refill loops add a byte only while bitCount is below 24, so at most 31 bits are held,
        /// which still fits in the int.
        /// </summary>
        private int bitBuffer;
        private int bitCount;
        /// <summary>
        /// Set from the block's final-block bit. When that block ends, state becomes Finished
        /// instead of reading another header.
        /// </summary>
        private bool isLastBlock;
        /// <summary>
        /// Outer protocol state that SetInput, ReadOutput and EndStream each check before doing
        /// anything.
        /// </summary>
        private CoderState state;
        /// <summary>
        /// Position in the block-level sequence that ReadOutput steps through. It goes back to
        /// LastBlockBit after each block so the next header is read.
        /// </summary>
        private DeflateBlockState blockState;
        private DeflateBlockType blockType;
        /// <summary>
        /// Block number used only in log and error messages. It is incremented as each header
        /// starts.
        /// </summary>
        private int blockIndex;
        /// <summary>
        /// Bytes still to copy from the current stored block, set from its 16-bit length field.
        /// </summary>
        private int storedRemaining;
        /// <summary>
        /// Decoding tables for the current block: the shared fixed tables for block type 1, or
        /// tables built from codeLengths for type 2.
        /// </summary>
        private HuffmanCode literalTree;
        private HuffmanCode distanceTree;
        /// <summary>
        /// Step within ReadDynamicHeader or ReadHuffmanBlock. Both resume from it after running out
        /// of bits or output space.
        /// </summary>
        private DeflateDecoderStep mode;
        /// <summary>
        /// Created by the first SetInput and dropped by EndStream, so one instance can decode
        /// several streams one after another.
        /// </summary>
        private tpxxj outputWindow;
        private bool useEnhanced;
        /// <summary>
        /// Cleared by SetInput and set again by EndStream. The UseEnhancedDeflate setter checks it.
        /// </summary>
        private bool canChangeSettings;
        /// <summary>
        /// Never null after construction because the constructor substitutes LibraryLog.Null, so
        /// log calls need no null checks.
        /// </summary>
        private readonly ILibraryLog logger;
        /// <summary>
        /// Declared literal/length, distance and code-length code counts of the dynamic header
        /// being read.
        /// </summary>
        private int literalCodeCount;
        private int distanceCodeCount;
        private int codeLengthCodeCount;
        /// <summary>
        /// Last symbol read in ReadDynamicHeader. It is kept in a field so that a repeat symbol
        /// whose extra bits are not buffered yet can be applied on a later call.
        /// </summary>
        private int currentCode;
        /// <summary>
        /// Next slot to fill in codeLengths. It restarts at 0 once the code-length tree is built.
        /// </summary>
        private int codeLengthIndex;
        /// <summary>
        /// Allocated once with 318 entries, which is the 286 literal/length plus 32 distance
        /// lengths at their largest. It is reused for every dynamic block.
        /// </summary>
        private int[] codeLengths;
        private HuffmanCode codeLengthTree;
        /// <summary>
        /// Length and distance of the match being decoded, plus the extra-bit count still to read.
        /// They persist across calls so a match can resume in LengthExtraBits, DistanceExtraBits or
        /// CopyMatch.
        /// </summary>
        private int matchLength;
        private int matchDistance;
        private int extraBits;


        static DeflateDecompressor()
        {
            // Entry n equals (1 << n) - 1. The 17 entries reach the widest extra-bit field, 16
            // bits for enhanced length code 285.
            int[] numArray = new int[] { 
                0, 1, 3, 7, 15, 0x1f, 0x3f, 0x7f, 0xff, 0x1ff, 0x3ff, 0x7ff, 0xfff, 0x1fff, 0x3fff, 0x7fff,
                0xffff
             };
            BitMasks = numArray;
        }

        /// <summary>
        /// Plain Deflate with no logging.
        /// </summary>
        public DeflateDecompressor()
            : this(false, null)
        {
        
        }

        public DeflateDecompressor(bool useEnhancedDeflate)
            : this(useEnhancedDeflate, null)
        {
        
        }

        public DeflateDecompressor(bool useEnhancedDeflate, ILibraryLog logger)
        {
         
            // Starts in NeedsInput, the only state in which SetInput is accepted.
            this.state = CoderState.NeedsInput;
            // Starting at -1 makes the first block header number the first block 0.
            this.blockIndex = -1;
            this.canChangeSettings = true;
            this.useEnhanced = useEnhancedDeflate;
            // A null logger is replaced by LibraryLog.Null so later log calls need no checks.
            ILibraryLog actualLogger = logger;
            if (logger == null)
                actualLogger = LibraryLog.Null;
            this.logger = actualLogger;
        }

        /// <summary>
        /// Pulls count bits from the low end of bitBuffer, least significant bit first as Deflate
        /// packs them. If fewer than count bits are buffered it consumes nothing, sets state back
        /// to NeedsInput (need more input) and returns -1. Callers must treat any negative result as
        /// "stop and wait", never as a value. Example: bitBuffer=0b10110, count=3 returns 0b110=6
        /// and leaves 0b10 with bitCount reduced by 3.
        /// </summary>
        private int GetBits(int count)
        {
            int available = this.bitCount;
            // Returning before any shift leaves the buffer intact, so the same read can be
            // repeated after more input arrives.
            while (available < count)
            {
                this.state = CoderState.NeedsInput;
                return -1;
            }
            int value = this.bitBuffer & ((1 << count) - 1);
            this.bitBuffer = this.bitBuffer >> count;
            this.bitCount = this.bitCount - count;
            return value;
        }

        /// <summary>
        /// Copies a stored (uncompressed) block. Bytes already pulled into bitBuffer must be
        /// emitted first, because the byte-aligned refill in ReadOutput may have read up to 16 bits past
        /// the LEN/NLEN header. Only then can the rest be block-copied straight from inputBuffer.
        /// Every byte also goes into outputWindow so that later blocks can refer back to it by
        /// distance.
        /// </summary>
        private void ReadStoredBlock(byte[] output, ref int offset, ref int count)
        {
            // Each pass hands out the lowest buffered byte. The alignment at the block type and
            // the two 16-bit reads leave bitCount a multiple of 8, so this drains whole bytes.
            while (((this.bitCount > 0) && (this.storedRemaining > 0)) && (count > 0))
            {
                byte n = (byte)this.bitBuffer;
                this.outputWindow.joqak(n);
                output[offset] = n;
                offset++;
                count--;
                this.storedRemaining--;
                this.bitBuffer = this.bitBuffer >> 8;
                this.bitCount = this.bitCount - 8;
                // A negative count means part of a byte was taken, and this is reported as an
                // illegal stream.
                if (this.bitCount < 0)
                {
                    throw new InvalidOperationException(TextHelper.Format("Incorrect Deflate encoding, illegal stream; index={0:X}", this.blockIndex));
                }
            }
            // Copy as much as all three limits allow: block bytes left, input bytes left and
            // output space. Example: 1000 left in the block, 300 input bytes and 4096 output space
            // copies 300.
            int copyCount = Math.Min(this.storedRemaining, Math.Min(this.inputCount, count));
            if (copyCount > 0)
            {
                // The window gets the bytes through etgqx, then the caller's buffer does, and all
                // counters advance by the same amount.
                this.outputWindow.etgqx(this.inputBuffer, this.inputOffset, copyCount);
                Array.Copy(this.inputBuffer, this.inputOffset, output, offset, copyCount);
                offset = offset + copyCount;
                count = count - copyCount;
                this.inputOffset = this.inputOffset + copyCount;
                this.inputCount = this.inputCount - copyCount;
                this.storedRemaining = this.storedRemaining - copyCount;
            }
            // When the block ends, blockState returns to LastBlockBit so that the next ReadOutput pass reads a
            // new block header. After the last block the stream is finished (Finished) regardless of
            // how much input is left over.
            if (this.storedRemaining == 0)
            {
                this.blockState = DeflateBlockState.LastBlockBit;
                if (this.isLastBlock)
                {
                    this.state = CoderState.Finished;
                    return;
                }
            }
            // Input runs dry before output does, so ask for more input. Otherwise a full output
            // buffer makes the caller come back through ReadOutput with the same input.
            if (this.inputCount == 0)
            {
                this.state = CoderState.NeedsInput;
            }
            else if (count == 0)
            {
                this.state = CoderState.OutputReady;
            }
        }

        /// <summary>
        /// Reads a dynamic block header as a resumable state machine keyed by mode. Each field is
        /// read only when enough bits are buffered. Otherwise GetBits sets state to NeedsInput, the
        /// outer loop exits, and the next call resumes in the same mode. The order is:
        /// literal/length count (HLIT), distance count (HDIST), code-length count (HCLEN), the
        /// 3-bit code-length codes, then the run-length coded lengths.
        /// </summary>
        private void ReadDynamicHeader()
        {
            while (this.state == default(CoderState))
            {
                // Refill toward 24 bits while input lasts so each case normally finds its bits.
                // When input is exhausted, GetBits or rdywm reports the shortfall.
                while ((this.inputCount > 0) && (this.bitCount < 0x18))
                {
                    this.bitBuffer |= this.inputBuffer[this.inputOffset] << this.bitCount;
                    this.inputOffset++;
                    this.inputCount--;
                    this.bitCount = this.bitCount + 8;
                }
                switch (this.mode)
                {
                    case DeflateDecoderStep.LiteralCodeCount:
                        this.currentCode = this.GetBits(5);
                        if (this.currentCode >= 0)
                        {
                            // HLIT is 5 bits plus 257. Example: raw 29 gives 286, the largest
                            // accepted. Raw 30 or 31 gives 287 or 288 and is rejected.
                            this.literalCodeCount = this.currentCode + 0x101;
                            if (this.literalCodeCount > 0x11e)
                            {
                                throw new InvalidCompressedDataException(TextHelper.Format("Too complicated encoding; stream={0:X}", this.blockIndex));
                            }
                            this.mode = DeflateDecoderStep.DistanceCodeCount;
                        }
                        break;

                    case DeflateDecoderStep.DistanceCodeCount:
                        this.currentCode = this.GetBits(5);
                        if (this.currentCode >= 0)
                        {
                            // HDIST is 5 bits plus 1, so 1 to 32. Plain mode accepts at most 30,
                            // while enhanced mode accepts all 32.
                            this.distanceCodeCount = this.currentCode + 1;
                            if (this.distanceCodeCount > (this.useEnhanced ? 0x20 : 30))
                            {
                                throw new InvalidCompressedDataException(TextHelper.Format("Too complicated encoding; stream={0:X}", this.blockIndex));
                            }
                            this.mode = DeflateDecoderStep.CodeLengthCodeCount;
                        }
                        break;

                    case DeflateDecoderStep.CodeLengthCodeCount:
                        this.currentCode = this.GetBits(4);
                        if (this.currentCode >= 0)
                        {
                            // HCLEN is 4 bits plus 4, giving 4 to 19 entries, and is checked
                            // against the length of the permutation table vmmdh.
                            this.codeLengthCodeCount = this.currentCode + 4;
                            if (this.codeLengthCodeCount > HuffmanCode.vmmdh.Length)
                            {
                                throw new InvalidCompressedDataException(TextHelper.Format("Too complicated encoding; stream={0:X}", this.blockIndex));
                            }
                            // Only the first vmmdh.Length entries are cleared on reuse because the
                            // code-length tree is built from just those. The later run-length
                            // phase overwrites every literal and distance entry it uses, starting
                            // at index 0.
                            if (this.codeLengths == null)
                            {
                                this.codeLengths = new int[0x13e];
                            }
                            else
                            {
                                Array.Clear(this.codeLengths, 0, HuffmanCode.vmmdh.Length);
                            }
                            this.codeLengthIndex = 0;
                            this.mode = DeflateDecoderStep.CodeLengthCodeLengths;
                        }
                        break;

                    case DeflateDecoderStep.CodeLengthCodeLengths:
                        this.currentCode = this.GetBits(3);
                        if (this.currentCode >= 0)
                        {
                            // Code-length code lengths arrive in the permuted order given by
                            // HuffmanCode.vmmdh, not in index order. Slots that are not sent stay zero
                            // from the clear above.
                            this.codeLengths[HuffmanCode.vmmdh[this.codeLengthIndex++]] = this.currentCode;
                            if (this.codeLengthIndex >= this.codeLengthCodeCount)
                            {
                                if (this.codeLengthIndex > this.codeLengthCodeCount)
                                {
                                    throw new InvalidCompressedDataException(TextHelper.Format("Too complicated encoding; stream={0:X}", this.blockIndex));
                                }
                                // Once all sent entries are stored, the code-length tree is built
                                // over vmmdh.Length lengths and codeLengthIndex restarts at 0 for
                                // the literal and distance lengths.
                                this.codeLengthTree = new HuffmanCode(this.codeLengths, HuffmanCode.vmmdh.Length);
                                this.codeLengthIndex = 0;
                                this.mode = DeflateDecoderStep.CodeLengthSymbol;
                            }
                        }
                        break;

                    case DeflateDecoderStep.CodeLengthSymbol:
                        // rdywm decodes one symbol from the buffered bits and updates bitBuffer
                        // and bitCount through ref. A negative result is treated as too few bits
                        // and leaves mode unchanged so the symbol is tried again.
                        this.currentCode = this.codeLengthTree.rdywm(ref this.bitBuffer, ref this.bitCount);
                        if (this.currentCode >= 0)
                        {
                            this.mode = DeflateDecoderStep.RepeatBits;
                        }
                        else
                        {
                            this.state = CoderState.NeedsInput;
                        }
                        break;

                    case DeflateDecoderStep.RepeatBits:
                        // When ReadCodeLength returns false, GetBits has already set NeedsInput,
                        // so the outer loop ends with mode still RepeatBits.
                        if (this.ReadCodeLength(this.currentCode))
                        {
                            // Literal and distance lengths are read as one sequence, so a repeat
                            // may run across the boundary between them. Reaching exactly
                            // literalCodeCount + distanceCodeCount ends the header, and going past
                            // it is an error.
                            if (this.codeLengthIndex >= (this.literalCodeCount + this.distanceCodeCount))
                            {
                                if (this.codeLengthIndex > (this.literalCodeCount + this.distanceCodeCount))
                                {
                                    throw new InvalidCompressedDataException(TextHelper.Format("Too complicated encoding; stream={0:X}", this.blockIndex));
                                }
                                // The literal tree uses the first literalCodeCount lengths and the
                                // distance tree the next distanceCodeCount. Example: 286 and 30
                                // use slots 0 to 285 and 286 to 315.
                                this.literalTree = new HuffmanCode(this.codeLengths, 0, this.literalCodeCount);
                                this.distanceTree = new HuffmanCode(this.codeLengths, this.literalCodeCount, this.distanceCodeCount);
                                this.mode = DeflateDecoderStep.LiteralOrLengthSymbol;
                                // State is still the working value here, so ReadOutput's loop goes
                                // straight on to BlockData with mode already set for the first
                                // literal/length symbol.
                                this.blockState = DeflateBlockState.BlockData;
                                return;
                            }
                            this.mode = DeflateDecoderStep.CodeLengthSymbol;
                        }
                        break;

                    default:
                        throw new InvalidOperationException(TextHelper.Format("Unknown parsing mode {0}; stream={1:X}", this.mode, this.blockIndex));
                }
            }
        }

        /// <summary>
        /// Applies one code-length symbol. 0..15 is a literal length. 16 repeats the previous
        /// length 3..6 times (2 extra bits). 17 writes 3..10 zeros (3 bits). 18 writes 11..138
        /// zeros (7 bits). It returns false only when the extra bits are not yet buffered. Because
        /// the mode stays RepeatBits, the same symbol is retried with currentCode intact on the next
        /// call.
        /// </summary>
        private bool ReadCodeLength(int code)
        {
            if (code < 0x10)
            {
                this.codeLengths[this.codeLengthIndex++] = code;
                return true;
            }
            switch (code)
            {
                case 0x10:
                {
                    int repeat = this.GetBits(2);
                    if (repeat < 0)
                    {
                        return false;
                    }
                    // Example: extra bits 3 give 6 copies of the previous length.
                    repeat += 3;
                    // A repeat of the previous length needs at least one length already written.
                    if (this.codeLengthIndex == 0)
                    {
                        throw new InvalidCompressedDataException(TextHelper.Format("Too complicated encoding; stream={0:X}", this.blockIndex));
                    }
                    // Bounds here are checked against the whole 318-entry array. Overrunning the
                    // declared counts is caught by the caller in ReadDynamicHeader.
                    if ((this.codeLengthIndex + repeat) > this.codeLengths.Length)
                    {
                        throw new InvalidCompressedDataException(TextHelper.Format("Too complicated encoding; stream={0:X}", this.blockIndex));
                    }
                    int previous = this.codeLengths[this.codeLengthIndex - 1];
                    for (int i = 0; i < repeat; i++)
                    {
                        this.codeLengths[this.codeLengthIndex++] = previous;
                    }
                    return true;
                }
                case 0x11:
                {
                    int zeros = this.GetBits(3);
                    if (zeros < 0)
                    {
                        return false;
                    }
                    // Example: extra bits 7 give 10 zeros.
                    zeros += 3;
                    if ((this.codeLengthIndex + zeros) > this.codeLengths.Length)
                    {
                        throw new InvalidCompressedDataException(TextHelper.Format("Too complicated encoding; stream={0:X}", this.blockIndex));
                    }
                    Array.Clear(this.codeLengths, this.codeLengthIndex, zeros);
                    this.codeLengthIndex += zeros;
                    return true;
                }
                case 0x12:
                {
                    int zeros = this.GetBits(7);
                    if (zeros < 0)
                    {
                        return false;
                    }
                    // Example: extra bits 127 give 138 zeros.
                    zeros += 11;
                    if ((this.codeLengthIndex + zeros) > this.codeLengths.Length)
                    {
                        throw new InvalidCompressedDataException(TextHelper.Format("Too complicated encoding; stream={0:X}", this.blockIndex));
                    }
                    Array.Clear(this.codeLengths, this.codeLengthIndex, zeros);
                    this.codeLengthIndex += zeros;
                    return true;
                }
                // Symbols above 18 are not code-length symbols, so anything else here fails.
                default:
                    throw new InvalidOperationException(TextHelper.Format("Invalid code length state {0}; stream={1:X}", this.mode, this.blockIndex));
            }
        }

        /// <summary>
        /// Decoding path used when at least 5 input bytes remain. It refills without checking
        /// inputCount, relying on the caller's margin and on the loop condition that needs 8 or
        /// more bytes before each further symbol. It writes straight into the window at rbydb.
        /// remaining is the space left in both the window and the caller's buffer. It returns true
        /// only when the end-of-block symbol is seen. A match that does not fit leaves mode at
        /// CopyMatch with the leftover length.
        /// </summary>
        private bool DecodeFast(ref int remaining)
        {
            do
            {
                // Refill to at least 15 bits before the table lookup. This path reads inputBuffer
                // without checking inputCount.
                while (this.bitCount < 15)
                {
                    this.bitBuffer |= this.inputBuffer[this.inputOffset] << this.bitCount;
                    this.inputOffset++;
                    this.inputCount--;
                    this.bitCount = this.bitCount + 8;
                }
                int symbol;
                int subIndex;
                // The first lookup uses the bits selected by rbqei. A positive xpdsr entry gives
                // the code length directly and vivee gives the symbol. A zero entry sends decoding
                // to the per-entry tables zcgaf and oubtz, indexed by the bits above ulaoq masked
                // with louik.
                int index = this.bitBuffer & this.literalTree.rbqei;
                int codeLength = this.literalTree.xpdsr[index];
                if (codeLength > 0)
                {
                    symbol = this.literalTree.vivee[index];
                    this.bitBuffer = this.bitBuffer >> codeLength;
                    this.bitCount = this.bitCount - codeLength;
                }
                else
                {
                    // Without a second-level table for this entry there is nothing to decode, and
                    // the data is rejected.
                    if ((this.literalTree.zcgaf == null) || (this.literalTree.zcgaf[index] == null))
                    {
                        throw new InvalidCompressedDataException(TextHelper.Format("Invalid literal/length code; stream={0:X}", this.bitBuffer & 0x7fff));
                    }
                    subIndex = (this.bitBuffer >> this.literalTree.ulaoq) & this.literalTree.louik;
                    codeLength = this.literalTree.zcgaf[index][subIndex];
                    symbol = this.literalTree.oubtz[index][subIndex];
                    if (codeLength == 0)
                    {
                        throw new InvalidCompressedDataException(TextHelper.Format("Invalid literal/length code; stream={0:X}", this.bitBuffer & 0x7fff));
                    }
                    this.bitBuffer = this.bitBuffer >> codeLength;
                    this.bitCount = this.bitCount - codeLength;
                }
                // Literals go only into the window at rbydb, and ReadHuffmanBlock hands them to
                // the caller afterwards. In a do-while, continue jumps to the loop test, so the
                // input and space margins are checked again after each literal.
                if (symbol < 0x100)
                {
                    this.outputWindow.rzvzc[this.outputWindow.rbydb++] = (byte)symbol;
                    remaining--;
                    continue;
                }
                if (symbol == 0x100)
                {
                    this.blockState = DeflateBlockState.LastBlockBit;
                    if (this.isLastBlock)
                    {
                        // After the final block the remaining partial byte is discarded. This way
                        // EndStream can return whole unused bytes.
                        subIndex = this.bitCount & 7;
                        // Example: bitCount 21 drops 5 bits, leaving 16 bits that EndStream counts
                        // as 2 unused bytes.
                        this.bitBuffer = this.bitBuffer >> subIndex;
                        this.bitCount = this.bitCount - subIndex;
                        this.state = CoderState.Finished;
                    }
                    // Returning true makes ReadHuffmanBlock return at once, so ReadOutput either
                    // reads the next block header or stops at Finished.
                    return true;
                }
                // Symbol 285: plain mode fixes the length at 258. Enhanced mode uses base 3 with
                // 16 extra bits, giving 3 to 65538.
                if (symbol == 0x11d)
                {
                    if (this.useEnhanced)
                    {
                        this.matchLength = 3;
                        this.extraBits = 0x10;
                    }
                    else
                    {
                        this.matchLength = 0x102;
                        this.extraBits = 0;
                    }
                }
                else
                {
                    // Example: symbol 266 becomes index 9, base 13 with 1 extra bit, so the length
                    // is 13 or 14.
                    symbol -= 0x101;
                    if (symbol >= LengthBase.Length)
                    {
                        throw new InvalidCompressedDataException(TextHelper.Format("Invalid length code {0}; stream={1:X}", symbol, this.blockIndex));
                    }
                    this.matchLength = LengthBase[symbol];
                    this.extraBits = LengthExtraBits[symbol];
                }
                if (this.extraBits > 0)
                {
                    // Extra bits can exceed what is left of the 15 buffered above, up to 16 in
                    // enhanced mode, so this refill also runs without checking inputCount and
                    // relies on the caller's margin.
                    while (this.bitCount < this.extraBits)
                    {
                        this.bitBuffer |= this.inputBuffer[this.inputOffset] << this.bitCount;
                        this.inputOffset++;
                        this.inputCount--;
                        this.bitCount = this.bitCount + 8;
                    }
                    this.matchLength += this.bitBuffer & BitMasks[this.extraBits];
                    this.bitBuffer = this.bitBuffer >> this.extraBits;
                    this.bitCount = this.bitCount - this.extraBits;
                }
                // Refill again before the distance symbol, since the length code and its extra
                // bits may have used most of the buffer.
                while (this.bitCount < 15)
                {
                    this.bitBuffer |= this.inputBuffer[this.inputOffset] << this.bitCount;
                    this.inputOffset++;
                    this.inputCount--;
                    this.bitCount = this.bitCount + 8;
                }
                // Same two-level lookup as for the literal/length symbol, this time on the
                // distance tables.
                index = this.bitBuffer & this.distanceTree.rbqei;
                codeLength = this.distanceTree.xpdsr[index];
                if (codeLength > 0)
                {
                    symbol = this.distanceTree.vivee[index];
                    this.bitBuffer = this.bitBuffer >> codeLength;
                    this.bitCount = this.bitCount - codeLength;
                }
                else
                {
                    if ((this.distanceTree.zcgaf == null) || (this.distanceTree.zcgaf[index] == null))
                    {
                        throw new InvalidCompressedDataException(TextHelper.Format("Invalid literal/length code; stream={0:X}", this.bitBuffer & 0x7fff));
                    }
                    subIndex = (this.bitBuffer >> this.distanceTree.ulaoq) & this.distanceTree.louik;
                    codeLength = this.distanceTree.zcgaf[index][subIndex];
                    symbol = this.distanceTree.oubtz[index][subIndex];
                    if (codeLength == 0)
                    {
                        throw new InvalidCompressedDataException(TextHelper.Format("Invalid literal/length code; stream={0:X}", this.bitBuffer & 0x7fff));
                    }
                    this.bitBuffer = this.bitBuffer >> codeLength;
                    this.bitCount = this.bitCount - codeLength;
                }
                // Distance symbols 0 to 3 carry no extra bits and mean distances 1 to 4. Example:
                // symbol 9 takes base 25 and 3 extra bits, giving 25 to 32.
                if (symbol < 4)
                {
                    this.matchDistance = symbol + 1;
                }
                else
                {
                    this.matchDistance = DistanceBase[symbol];
                    this.extraBits = DistanceExtraBits[symbol];
                    while (this.bitCount < this.extraBits)
                    {
                        this.bitBuffer |= this.inputBuffer[this.inputOffset] << this.bitCount;
                        this.inputOffset++;
                        this.inputCount--;
                        this.bitCount = this.bitCount + 8;
                    }
                    this.matchDistance += this.bitBuffer & BitMasks[this.extraBits];
                    this.bitBuffer = this.bitBuffer >> this.extraBits;
                    this.bitCount = this.bitCount - this.extraBits;
                }
                // A match cannot reach back further than yoqrv, the position at which rbydb wraps.
                // The decoded values are logged before the exception.
                if (this.matchDistance > this.outputWindow.yoqrv)
                {
                    LogHelper.WriteFormat(this.logger, LogLevel.Error, "Deflate", "Invalid distance code; distance={0}; enhanced={1}; code={2}; baseDistance={3}; offsetBits={4}; mask={5}", new object[] { this.matchDistance, this.useEnhanced, symbol, DistanceBase[symbol], DistanceExtraBits[symbol], BitMasks[this.extraBits] });
                    throw new InvalidCompressedDataException(TextHelper.Format("Invalid distance code {0}; stream={1:X}", this.matchDistance, this.blockIndex));
                }
                // If the match fits strictly inside the space left, it is copied whole and
                // decoding continues. Otherwise only remaining bytes are copied, and the rest of
                // the length is kept for the CopyMatch step.
                if (this.matchLength < remaining)
                {
                    this.outputWindow.csgbw(this.matchDistance, this.matchLength);
                    remaining -= this.matchLength;
                }
                else
                {
                    if (this.matchLength > remaining)
                    {
                        this.mode = DeflateDecoderStep.CopyMatch;
                        this.matchLength -= remaining;
                    }
                    this.outputWindow.csgbw(this.matchDistance, remaining);
                    remaining = 0;
                    return false;
                }
            }
            while ((this.inputCount >= 8) && (remaining > 0));
            // Reaching here is not end of block: input fell below 8 bytes or space ran out, and
            // ReadHuffmanBlock decides how to go on.
            return false;
        }

        /// <summary>
        /// Decodes a fixed or dynamic Huffman block. This is a resumable state machine over mode:
        /// LiteralOrLengthSymbol reads a literal/length symbol, LengthExtraBits reads length extra bits, DistanceSymbol reads the
        /// distance symbol, DistanceExtraBits reads distance extra bits, and CopyMatch copies the match. It returns
        /// with state NeedsInput when bits run short, OutputReady when the caller's buffer is full, or
        /// unchanged at the end of a non-final block.
        /// </summary>
        private void ReadHuffmanBlock(byte[] output, ref int offset, ref int count)
        {
            while (true)
            {
                // Refill toward 24 bits while input lasts so the slow-path steps below find their
                // bits whenever the stream still has them.
                while ((this.bitCount < 0x18) && (this.inputCount > 0))
                {
                    this.bitBuffer |= this.inputBuffer[this.inputOffset] << this.bitCount;
                    this.inputOffset++;
                    this.inputCount--;
                    this.bitCount = this.bitCount + 8;
                }
                switch (this.mode)
                {
                    case DeflateDecoderStep.LiteralOrLengthSymbol:
                    {
                        // With fewer than 5 bytes of input left, DecodeFast cannot be used. One
                        // symbol at a time is decoded here, and rdywm reports a shortfall instead
                        // of reading past the input.
                        if (this.inputCount < 5)
                        {
                            int symbol = this.literalTree.rdywm(ref this.bitBuffer, ref this.bitCount);
                            if (symbol < 0)
                            {
                                this.state = CoderState.NeedsInput;
                                return;
                            }
                            if (symbol < 0x100)
                            {
                                // Wrap the window position to 0 when it reaches yoqrv before
                                // writing. Each literal goes to both the window and the caller's
                                // buffer.
                                if (this.outputWindow.rbydb == this.outputWindow.yoqrv)
                                {
                                    this.outputWindow.rbydb = 0;
                                }
                                this.outputWindow.rzvzc[this.outputWindow.rbydb++] = (byte)symbol;
                                output[offset] = (byte)symbol;
                                offset++;
                                count--;
                                if (count != 0)
                                {
                                    break;
                                }
                                this.state = CoderState.OutputReady;
                                return;
                            }
                            if (symbol == 0x100)
                            {
                                // End-of-block is handled as in DecodeFast, including dropping the
                                // partial byte after the final block. A non-final block returns
                                // with state unchanged so ReadOutput reads the next header.
                                this.blockState = DeflateBlockState.LastBlockBit;
                                if (this.isLastBlock)
                                {
                                    int padding = this.bitCount & 7;
                                    this.bitBuffer = this.bitBuffer >> padding;
                                    this.bitCount = this.bitCount - padding;
                                    this.state = CoderState.Finished;
                                }
                                return;
                            }
                            // Length symbol: SetLength chooses the next mode, and break re-enters
                            // the loop in that mode.
                            this.SetLength(symbol);
                            break;
                        }
                        if (this.outputWindow.rbydb == this.outputWindow.yoqrv)
                        {
                            this.outputWindow.rbydb = 0;
                        }
                        // DecodeFast fills only up to the end of the window, so available is the
                        // smaller of caller space and window space. Example: count 4096 with rbydb
                        // 30000 and yoqrv 32768 gives 2768.
                        int available = Math.Min(count, this.outputWindow.yoqrv - this.outputWindow.rbydb);
                        int remaining = available;
                        bool blockEnded = this.DecodeFast(ref remaining);
                        int produced = available - remaining;
                        // The produced bytes sit in the window and eolrz hands them to the
                        // caller's buffer at offset, after which offset and count advance.
                        this.outputWindow.eolrz(output, offset, produced);
                        offset = offset + produced;
                        count = count - produced;
                        if (blockEnded)
                        {
                            return;
                        }
                        // Space left here means the window wrapped or input dropped below the
                        // fast-path margin. The loop picks the next path from mode, which may now
                        // be CopyMatch.
                        if (count != 0)
                        {
                            continue;
                        }
                        this.state = CoderState.OutputReady;
                        return;
                    }
                    case DeflateDecoderStep.LengthExtraBits:
                        // The refill at the top already took what input there was, so too few bits
                        // here means waiting for SetInput.
                        if (this.bitCount < this.extraBits)
                        {
                            this.state = CoderState.NeedsInput;
                            return;
                        }
                        this.matchLength += this.bitBuffer & BitMasks[this.extraBits];
                        this.bitBuffer = this.bitBuffer >> this.extraBits;
                        this.bitCount = this.bitCount - this.extraBits;
                        this.mode = DeflateDecoderStep.DistanceSymbol;
                        continue;

                    case DeflateDecoderStep.DistanceSymbol:
                    {
                        int distanceCode = this.distanceTree.rdywm(ref this.bitBuffer, ref this.bitCount);
                        if (distanceCode < 0)
                        {
                            this.state = CoderState.NeedsInput;
                            return;
                        }
                        this.SetDistance(distanceCode);
                        break;
                    }
                    case DeflateDecoderStep.DistanceExtraBits:
                        if (this.bitCount < this.extraBits)
                        {
                            this.state = CoderState.NeedsInput;
                            return;
                        }
                        this.matchDistance += this.bitBuffer & BitMasks[this.extraBits];
                        this.bitBuffer = this.bitBuffer >> this.extraBits;
                        this.bitCount = this.bitCount - this.extraBits;
                        this.mode = DeflateDecoderStep.CopyMatch;
                        // goto sends a fully decoded match straight to copying without another
                        // refill pass.
                        goto case DeflateDecoderStep.CopyMatch;

                    case DeflateDecoderStep.CopyMatch:
                        // The same split as in DecodeFast. An exactly fitting match returns to
                        // literal mode. A longer one keeps the leftover in matchLength and resumes
                        // in CopyMatch on the next output call.
                        if (this.matchLength < count)
                        {
                            // bcpyg receives the caller's buffer and offset, which then advance by
                            // the copied length.
                            this.outputWindow.bcpyg(this.matchDistance, this.matchLength, output, offset);
                            offset = offset + this.matchLength;
                            count = count - this.matchLength;
                            this.mode = DeflateDecoderStep.LiteralOrLengthSymbol;
                        }
                        else
                        {
                            // Example: matchLength 10 with count 4 copies 4, keeps 6 in
                            // matchLength for the next call and reports OutputReady.
                            if (this.matchLength == count)
                            {
                                this.mode = DeflateDecoderStep.LiteralOrLengthSymbol;
                            }
                            else
                            {
                                this.matchLength -= count;
                            }
                            this.outputWindow.bcpyg(this.matchDistance, count, output, offset);
                            offset = offset + count;
                            count = 0;
                            this.state = CoderState.OutputReady;
                            return;
                        }
                        break;

                    default:
                        throw new InvalidOperationException(TextHelper.Format("Unknown parsing mode {0}; stream={1:X}", this.mode, this.blockIndex));
                }
            }
        }

        /// <summary>
        /// Turns a length symbol into a base length and next mode. Codes 257 to 264 have no extra
        /// bits and give code - 254, i.e. 3 to 10. Codes 265 to 284 take LengthBase with (code -
        /// 261) &gt;&gt; 2 extra bits, e.g. 284 gives base 227 and 5 bits. Codes above 285 are
        /// rejected.
        /// </summary>
        private void SetLength(int code)
        {
            if (code < 0x109)
            {
                this.matchLength = code - 0xfe;
                this.mode = DeflateDecoderStep.DistanceSymbol;
            }
            else if (code < 0x11d)
            {
                this.matchLength = LengthBase[code - 0x101];
                this.extraBits = (code - 0x105) >> 2;
                this.mode = DeflateDecoderStep.LengthExtraBits;
            }
            else if (code == 0x11d)
            {
                if (this.useEnhanced)
                {
                    this.matchLength = 3;
                    this.extraBits = 0x10;
                    this.mode = DeflateDecoderStep.LengthExtraBits;
                }
                else
                {
                    this.matchLength = 0x102;
                    this.mode = DeflateDecoderStep.DistanceSymbol;
                }
            }
            else
            {
                throw new InvalidCompressedDataException(TextHelper.Format("Invalid length code {0}; stream={1:X}", code, this.blockIndex));
            }
        }

        /// <summary>
        /// Codes 0 to 3 give distances 1 to 4 and go straight to CopyMatch. Codes 4 to 29, and also
        /// 30 and 31 in enhanced mode, read (code - 2) &gt;&gt; 1 extra bits. Example: code 29
        /// gives base 24577 and 13 bits.
        /// </summary>
        private void SetDistance(int code)
        {
            if (code < 4)
            {
                this.matchDistance = code + 1;
                this.mode = DeflateDecoderStep.CopyMatch;
            }
            else if ((code < 30) || (this.useEnhanced && (code < 0x20)))
            {
                this.matchDistance = DistanceBase[code];
                this.extraBits = (code - 2) >> 1;
                this.mode = DeflateDecoderStep.DistanceExtraBits;
            }
            else
            {
                throw new InvalidCompressedDataException(TextHelper.Format("Invalid distance code {0}; stream={1:X}", code, this.blockIndex));
            }
        }

        /// <summary>
        /// Supplies the next input chunk. It is allowed only while the decoder is waiting for input
        /// (NeedsInput), and only with sync flush. The first call creates the window: 2^16 bytes
        /// enhanced, 2^15 plain, judging by the argument. From then on useEnhanced is locked until
        /// EndStream resets it. The buffer is used without being copied, so the caller must keep it
        /// unchanged until it is consumed.
        /// </summary>
        public void SetInput(byte[] p0, int p1, int p2, FlushMode p3)
        {
            // Accepted only while waiting for input, so a new chunk cannot replace one still being
            // decoded.
            if (this.state != CoderState.NeedsInput)
            {
                throw new InvalidOperationException("Protocol error");
            }
            if (p3 != FlushMode.uaoxb)
            {
                throw new ArgumentException("Only Sync flush is supported, invalid 'flush' value", "flush");
            }
            if (p0 == null)
            {
                throw new ArgumentNullException("source", "Source buffer cannot be null.");
            }
            if (p1 < 0)
            {
                throw ArgumentErrors.OutOfRange("offset", p1, "Offset must not be negative.");
            }
            if (p2 < 0)
            {
                throw ArgumentErrors.OutOfRange("count", p2, "Count must not be negative.");
            }
            if (p1 + p2 > p0.Length)
            {
                throw new ArgumentException("sum of offset and count is larger than the source buffer length");
            }
            if (this.outputWindow == null)
            {
                // The window is kept across chunks and blocks, and only EndStream drops it.
                this.outputWindow = new tpxxj(this.useEnhanced ? 0x10 : 15, this.logger);
            }
            this.inputBuffer = p0;
            this.inputOffset = p1;
            this.inputCount = p2;
            // Moving to OutputReady makes ReadOutput the only valid next call.
            this.state = CoderState.OutputReady;
            this.canChangeSettings = false;
        }

        /// <summary>
        /// Fills the caller's output buffer and returns the number of bytes written. It is valid
        /// only in state OutputReady. The loop runs while state is default, meaning "keep working". The
        /// helpers end it by setting NeedsInput (feed more input), OutputReady (output buffer full) or Finished
        /// (stream finished). A zero count returns immediately and leaves the state unchanged.
        /// </summary>
        public int ReadOutput(byte[] p0, int p1, int p2)
        {
            if (this.state != CoderState.OutputReady)
            {
                throw new InvalidOperationException("Protocol error");
            }
            if (p0 == null)
            {
                throw new ArgumentNullException("output", "Output buffer cannot be null.");
            }
            if (p1 < 0)
            {
                throw ArgumentErrors.OutOfRange("offset", p1, "Offset must not be negative.");
            }
            if (p2 < 0)
            {
                throw ArgumentErrors.OutOfRange("count", p2, "Count must not be negative.");
            }
            if (p1 + p2 > p0.Length)
            {
                throw new ArgumentException("sum of offset and count is larger than the output buffer length");
            }
            if (p2 == 0)
            {
                return 0;
            }
            // num keeps the requested count. The helpers decrease p2 through ref, so num - p2 is
            // the number of bytes written. Example: p2 4096 with 1000 bytes decoded before input
            // runs out returns 1000.
            int num = p2;
            this.state = default(CoderState);
            while (this.state == default(CoderState))
            {
                // Refill to 16 bits so a stored block's length and complement fields can each be
                // read with one GetBits when input allows.
                while ((this.inputCount > 0) && (this.bitCount < 0x10))
                {
                    this.bitBuffer |= this.inputBuffer[this.inputOffset] << this.bitCount;
                    this.inputOffset++;
                    this.inputCount--;
                    this.bitCount = this.bitCount + 8;
                }
                int a;
                switch (this.blockState)
                {
                    case DeflateBlockState.LastBlockBit:
                        // A negative result has set NeedsInput, so break ends the pass and the bit
                        // is read again on the next call.
                        a = this.GetBits(1);
                        if (a < 0)
                        {
                            break;
                        }
                        this.isLastBlock = a == 1;
                        this.blockIndex++;
                        this.blockState = DeflateBlockState.BlockType;
                        LogHelper.WriteFormat(this.logger, LogLevel.Debug, "Deflate", "index: {0:X}; InflateSlow; Last block: {1}", new object[] { this.blockIndex, this.isLastBlock });
                        break;

                    case DeflateBlockState.BlockType:
                        // A short read gives -1, which matches no case. GetBits has already set
                        // NeedsInput, so blockState stays BlockType and the read is retried.
                        a = this.GetBits(2);
                        switch (a)
                        {
                            case 0:
                            {
                                this.blockType = DeflateBlockType.Stored;
                                this.blockState = DeflateBlockState.StoredLength;
                                // Stored blocks start on a byte boundary, so the bits left in the
                                // current byte are dropped. Example: bitCount 13 drops 5, leaving
                                // two whole bytes.
                                int bitsToPad = this.bitCount % 8;
                                this.bitBuffer = this.bitBuffer >> bitsToPad;
                                this.bitCount -= bitsToPad;
                                LogHelper.WriteFormat(this.logger, LogLevel.Debug, "Deflate", "index: {0:X}; InflateSlow; bitsToPad", new object[] { this.blockIndex });
                                break;
                            }
                            case 1:
                                this.blockType = DeflateBlockType.FixedHuffman;
                                this.mode = DeflateDecoderStep.LiteralOrLengthSymbol;
                                // Fixed blocks use the shared static tables gkzyh and fexio
                                // instead of building new ones.
                                this.literalTree = HuffmanCode.gkzyh;
                                this.distanceTree = HuffmanCode.fexio;
                                this.blockState = DeflateBlockState.BlockData;
                                LogHelper.WriteFormat(this.logger, LogLevel.Debug, "Deflate", "index: {0:X}; InflateSlow; fixed block", new object[] { this.blockIndex });
                                break;

                            case 2:
                                this.blockType = DeflateBlockType.DynamicHuffman;
                                // mode starts at LiteralCodeCount so ReadDynamicHeader begins with
                                // the literal code count.
                                this.mode = DeflateDecoderStep.LiteralCodeCount;
                                this.blockState = DeflateBlockState.DynamicTables;
                                LogHelper.WriteFormat(this.logger, LogLevel.Debug, "Deflate", "index: {0:X}; InflateSlow; dynamic block", new object[] { this.blockIndex });
                                break;

                            case 3:
                                // Block type 3 is not a valid type and fails the stream.
                                throw new InvalidCompressedDataException(TextHelper.Format("Unexpected block type 3; stream={0:X}", this.blockIndex));
                        }
                        break;

                    case DeflateBlockState.StoredLength:
                        a = this.GetBits(0x10);
                        if (a < 0)
                        {
                            break;
                        }
                        // The 16-bit length field is stored and checked against its complement in
                        // the next step.
                        this.storedRemaining = a;
                        this.blockState = DeflateBlockState.StoredLengthComplement;
                        break;

                    case DeflateBlockState.StoredLengthComplement:
                        a = this.GetBits(0x10);
                        if (a < 0)
                        {
                            break;
                        }
                        // The complement must be the bitwise inverse of the length in 16 bits.
                        // Example: length 0x0005 requires 0xFFFA.
                        if (this.storedRemaining != (~a & 0xffff))
                        {
                            throw new InvalidCompressedDataException(TextHelper.Format("Illegal UNCOMPRESSED block stream={0:X}", this.blockIndex));
                        }
                        this.blockState = DeflateBlockState.BlockData;
                        // Copying starts in the same pass, with no further header step.
                        goto case DeflateBlockState.BlockData;

                    case DeflateBlockState.DynamicTables:
                        // ReadDynamicHeader runs its own loop and sets blockState to BlockData
                        // once both trees are built.
                        this.ReadDynamicHeader();
                        break;

                    case DeflateBlockState.BlockData:
                        switch (this.blockType)
                        {
                            case DeflateBlockType.Stored:
                                this.ReadStoredBlock(p0, ref p1, ref p2);
                                break;

                            case DeflateBlockType.FixedHuffman:
                            case DeflateBlockType.DynamicHuffman:
                                this.ReadHuffmanBlock(p0, ref p1, ref p2);
                                break;

                            default:
                                throw new InvalidOperationException(TextHelper.Format("Unexpected block type 3; stream={0:X}", this.blockIndex));
                        }
                        break;

                    default:
                        throw new InvalidOperationException("Unknown state");
                }
            }
            return num - p2;
        }

        public int EndStream()
        {
            if (this.state != CoderState.Finished)
            {
                throw new InvalidOperationException("Protocol error, decompression was not finished.");
            }
            // After the final block's partial byte is dropped, only whole bytes may remain in the
            // bit buffer.
            if ((this.bitCount & 7) != 0)
            {
                throw new InvalidOperationException("Protocol error, incomplet last block.");
            }
            // Whole bytes still in bitBuffer were taken from the input but not decoded, so they
            // count as unused. Example: inputCount 3 and bitCount 16 returns 5.
            this.inputCount += this.bitCount >> 3;
            // Reset so the instance can take a new stream: window dropped, blockIndex back to -1,
            // state NeedsInput and settings unlocked.
            this.inputBuffer = null;
            this.outputWindow = null;
            this.bitCount = 0;
            this.bitBuffer = 0;
            this.blockIndex = -1;
            this.state = CoderState.NeedsInput;
            this.canChangeSettings = true;
            return this.inputCount;
        }

        /// <summary>
        /// True between blocks, when blockState is back at LastBlockBit after an end-of-block
        /// symbol or a finished stored block.
        /// </summary>
        public bool IsAtBlockBoundary
        {
            get
            {
                return (this.blockState == DeflateBlockState.LastBlockBit);
            }
        }

        /// <summary>
        /// Can be changed only before the first input call or after EndStream. The window size and code
        /// limits depend on it.
        /// </summary>
        public bool UseEnhancedDeflate
        {
            get
            {
                return this.useEnhanced;
            }
            set
            {
                if (!this.canChangeSettings)
                {
                    throw new InvalidOperationException("UseEnhancedDeflate property cannot be changed after decompression has started");
                }
                this.useEnhanced = value;
            }
        }

        /// <summary>
        /// Callers use this to decide whether to call SetInput, ReadOutput or EndStream next.
        /// </summary>
        public CoderState State
        {
            get
            {
                return this.state;
            }
        }
    }
}
