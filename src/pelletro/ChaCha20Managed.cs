/*
 * Implements the ChaCha20 stream cipher in managed code on top of ChaCha20Cipher, using a 16-word
 * state of constants, a 32-byte key, a 32-bit block counter and a 12-byte nonce. Initialize fills
 * that state when the object is built and again, without the key, when the nonce changes.
 * ProcessBlocks turns the state into 64-byte keystream blocks, XORs them into the output word by
 * word and advances the counter once per block. TransformWholeBlocks and TransformToNewArray both
 * go through TransformBytesInternal to ProcessBlocks. ComputeHashCore runs the block function once
 * in keystream-only mode and writes the first 32 bytes of that block to caller memory. The nested
 * structs fix a little-endian byte layout for words whatever the host byte order, and Dispose
 * zeroes the state.
 */
using System;
using System.Runtime.InteropServices;
using Rebex.Security.Cryptography;

namespace pelletro {
    internal class ChaCha20Managed : ChaCha20Cipher {
        public const int jblda = 3;
        public const int zqkec = 255;
        public const int nmpek = 8;
        public const int kpzaz = 2;
        /// <summary>
        /// Working ChaCha state: state0..state3 hold constants, state4..state11 the key, state12
        /// the block counter and state13..state15 the nonce. ProcessBlocks copies the whole state
        /// for each block and writes back only state12, so every other word keeps its value until
        /// Initialize or Dispose.
        /// </summary>
        private uint state0;
        private uint state1;
        private uint state2;
        private uint state3;
        private uint state4;
        private uint state5;
        private uint state6;
        private uint state7;
        private uint state8;
        private uint state9;
        private uint state10;
        private uint state11;
        private uint state12;
        private uint state13;
        private uint state14;
        private uint state15;
        /// <summary>
        /// First 32 bytes of the keystream block made by the most recent keystream-only
        /// ProcessBlocks call. ComputeHashCore copies it out right after producing it.
        /// </summary>
        private BlockPrefix keystreamPrefix;

        /// <summary>
        /// Initialize is called with setKey true, so it reads key bytes 0..31 and nonce bytes 0..11
        /// and sets the counter to the given start value.
        /// </summary>
        public ChaCha20Managed(byte[] key, byte[] nonce, int counter) {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            ValidateParameters(key, nonce);
            Initialize(key, nonce, counter, true);
        }

        public virtual bool nuosp {
            get {
                return true;
            }
        }

        public virtual bool zxugo {
            get {
                return true;
            }
        }

        /// <summary>
        /// Only the 64-byte multiple is checked here. A count of 0 passes because 0 % 64 is 0. A
        /// negative count also passes, because C# gives a remainder that is zero or negative, so
        /// any further range check is left to TransformBytesInternal.
        /// </summary>
        public int TransformWholeBlocks(byte[] input, int inputOffset, int count, byte[] output, int outputOffset) {
            if (count % 64 > 0) {
                throw new ArgumentException("Number of bytes must be a multiple of 64.");
            }

            return TransformBytesInternal(input, inputOffset, count, output, outputOffset);
        }

        /// <summary>
        /// The result array has exactly count bytes and is written from index 0. A negative count
        /// makes the array allocation throw OverflowException before any transform runs. The return
        /// value of TransformBytesInternal is ignored because it is always count.
        /// </summary>
        public byte[] TransformToNewArray(byte[] input, int inputOffset, int count) {
            byte[] result = new byte[count];
            TransformBytesInternal(input, inputOffset, count, result, 0);
            return result;
        }

        /// <summary>
        /// The range check (TransformBytesToDestination) runs before any bytes are transformed. The
        /// return value is always count.
        /// </summary>
        public override int TransformBytesInternal(byte[] input, int inputOffset, int count, byte[] output, int outputOffset) {
            TransformBytesToDestination(input, inputOffset, count, output, outputOffset);
            ProcessBlocks(input, inputOffset, count, output, outputOffset, false);
            return count;
        }

        /// <summary>
        /// Computes one 64-byte keystream block per loop iteration and XORs it into the output:
        /// whole 4-byte words go through the lent word arrays and the last count % 4 bytes go
        /// straight through the byte arrays. A keystream block is never split across calls: if
        /// count is not a multiple of 64, the unused rest of the last block is dropped and the next
        /// call starts with a fresh counter value.
        /// </summary>
        private void ProcessBlocks(byte[] input, int inputOffset, int count, byte[] output, int outputOffset, bool keystreamOnly) {
            if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(2364)) {
                return;
            }
            // Example: count = 70 gives tailBytes = 2, alignedBytes = 68 and words = 17, which
            // takes two blocks: 16 words from the first, then 1 word plus 2 tail bytes from the
            // second.
            int tailBytes = count & 3;
            int alignedBytes = count - tailBytes;
            // A null input marks the keystream-only call from ComputeHashCore. Forcing words to 16
            // makes the loop run one full block even though count is 0.
            int words = ((input == null ? true : false) ? 16 : (count - tailBytes) >> 2);
            if (words == 0 && tailBytes == 0) {
                return;
            }
            // The tail bytes start right after the aligned part in both arrays and are indexed as
            // bytes, not words.
            int tailIn = inputOffset + alignedBytes;
            int tailOut = outputOffset + alignedBytes;
            // Release is called in the finally block for both buffers, so they are released after
            // the early return of the keystream-only path and after an OverflowException from the
            // counter.
            PooledUintArray inputBuffer = PooledWordArrays.LendUints(input, inputOffset, alignedBytes, true);
            PooledUintArray outputBuffer = PooledWordArrays.LendUints(output, outputOffset, alignedBytes, false);
            try {
                uint[] inputWords = inputBuffer.Values;
                uint[] outputWords = outputBuffer.Values;
                // When IsPooled is set the word array holds only this request's data and starts at
                // index 0. Otherwise the offset, in bytes, is turned into a word index.
                int inputIndex = ((inputBuffer.IsPooled ? true : false) ? 0 : (inputOffset >> 2));
                int outputIndex = ((outputBuffer.IsPooled ? true : false) ? 0 : (outputOffset >> 2));
                // Each pass uses one counter value. With tailBytes > 0, the loop continues until
                // the word that supplies the tail bytes has been produced, even when words has
                // reached 0.
                while (words > 0 || tailBytes > 0) {
                    // Rounds run on local copies so that the untouched state is still there for
                    // the feed-forward addition after the rounds.
                    uint x0 = state0;
                    uint x1 = state1;
                    uint x2 = state2;
                    uint x3 = state3;
                    uint x4 = state4;
                    uint x5 = state5;
                    uint x6 = state6;
                    uint x7 = state7;
                    uint x8 = state8;
                    uint x9 = state9;
                    uint x10 = state10;
                    uint x11 = state11;
                    uint x12 = state12;
                    uint x13 = state13;
                    uint x14 = state14;
                    uint x15 = state15;
                    // Each iteration is one ChaCha double round, 20 rounds in total. The first
                    // four quarter-rounds work on the columns (0,4,8,12), (1,5,9,13), (2,6,10,14)
                    // and (3,7,11,15). Every quarter-round adds, XORs, then rotates left by 16,
                    // 12, 8 and 7.
                    for (int round = 0; round < 10; ++round) {
                        x0 += x4;
                        x12 ^= x0;
                        // A left rotation written as two shifts. Both shift counts must add up to
                        // 32 for the bits to wrap correctly on a 32-bit uint.
                        x12 = (x12 << 16) | (x12 >> 16);
                        x8 += x12;
                        x4 ^= x8;
                        x4 = (x4 << 12) | (x4 >> 20);
                        x0 += x4;
                        x12 ^= x0;
                        x12 = (x12 << 8) | (x12 >> 24);
                        x8 += x12;
                        x4 ^= x8;
                        x4 = (x4 << 7) | (x4 >> 25);
                        x1 += x5;
                        x13 ^= x1;
                        x13 = (x13 << 16) | (x13 >> 16);
                        x9 += x13;
                        x5 ^= x9;
                        x5 = (x5 << 12) | (x5 >> 20);
                        x1 += x5;
                        x13 ^= x1;
                        x13 = (x13 << 8) | (x13 >> 24);
                        x9 += x13;
                        x5 ^= x9;
                        x5 = (x5 << 7) | (x5 >> 25);
                        x2 += x6;
                        x14 ^= x2;
                        x14 = (x14 << 16) | (x14 >> 16);
                        x10 += x14;
                        x6 ^= x10;
                        x6 = (x6 << 12) | (x6 >> 20);
                        x2 += x6;
                        x14 ^= x2;
                        x14 = (x14 << 8) | (x14 >> 24);
                        x10 += x14;
                        x6 ^= x10;
                        x6 = (x6 << 7) | (x6 >> 25);
                        x3 += x7;
                        x15 ^= x3;
                        x15 = (x15 << 16) | (x15 >> 16);
                        x11 += x15;
                        x7 ^= x11;
                        x7 = (x7 << 12) | (x7 >> 20);
                        x3 += x7;
                        x15 ^= x3;
                        x15 = (x15 << 8) | (x15 >> 24);
                        x11 += x15;
                        x7 ^= x11;
                        x7 = (x7 << 7) | (x7 >> 25);
                        // The second four quarter-rounds work on the diagonals (0,5,10,15),
                        // (1,6,11,12), (2,7,8,13) and (3,4,9,14).
                        x0 += x5;
                        x15 ^= x0;
                        x15 = (x15 << 16) | (x15 >> 16);
                        x10 += x15;
                        x5 ^= x10;
                        x5 = (x5 << 12) | (x5 >> 20);
                        x0 += x5;
                        x15 ^= x0;
                        x15 = (x15 << 8) | (x15 >> 24);
                        x10 += x15;
                        x5 ^= x10;
                        x5 = (x5 << 7) | (x5 >> 25);
                        x1 += x6;
                        x12 ^= x1;
                        x12 = (x12 << 16) | (x12 >> 16);
                        x11 += x12;
                        x6 ^= x11;
                        x6 = (x6 << 12) | (x6 >> 20);
                        x1 += x6;
                        x12 ^= x1;
                        x12 = (x12 << 8) | (x12 >> 24);
                        x11 += x12;
                        x6 ^= x11;
                        x6 = (x6 << 7) | (x6 >> 25);
                        x2 += x7;
                        x13 ^= x2;
                        x13 = (x13 << 16) | (x13 >> 16);
                        x8 += x13;
                        x7 ^= x8;
                        x7 = (x7 << 12) | (x7 >> 20);
                        x2 += x7;
                        x13 ^= x2;
                        x13 = (x13 << 8) | (x13 >> 24);
                        x8 += x13;
                        x7 ^= x8;
                        x7 = (x7 << 7) | (x7 >> 25);
                        x3 += x4;
                        x14 ^= x3;
                        x14 = (x14 << 16) | (x14 >> 16);
                        x9 += x14;
                        x4 ^= x9;
                        x4 = (x4 << 12) | (x4 >> 20);
                        x3 += x4;
                        x14 ^= x3;
                        x14 = (x14 << 8) | (x14 >> 24);
                        x9 += x14;
                        x4 ^= x9;
                        x4 = (x4 << 7) | (x4 >> 25);
                    }
                    // Adding the starting state to the permuted words is the last step of the
                    // ChaCha block function. The sums wrap modulo 2^32.
                    x0 += state0;
                    x1 += state1;
                    x2 += state2;
                    x3 += state3;
                    x4 += state4;
                    x5 += state5;
                    x6 += state6;
                    x7 += state7;
                    x8 += state8;
                    x9 += state9;
                    x10 += state10;
                    x11 += state11;
                    x12 += state12;
                    x13 += state13;
                    x14 += state14;
                    x15 += state15;
                    // The counter advances before this block's output is written. The checked
                    // addition throws OverflowException when state12 is uint.MaxValue, which caps
                    // the blocks for one nonce at the values from the start counter up to
                    // uint.MaxValue. Output from earlier blocks in the same call has already been
                    // written when that happens.
                    state12 = checked(state12 + 1u);
                    if (keystreamOnly) {
                        // On a little-endian host a uint is already stored low byte first, so the
                        // eight words can be placed in BlockPrefix directly.
                        if (BitConverter.IsLittleEndian) {
                            keystreamPrefix = new BlockPrefix(x0, x1, x2, x3, x4, x5, x6, x7);
                        } else {
                            // On a big-endian host each word is byte-swapped through
                            // LittleEndianWord. Prefix then overlays the first 32 bytes in the
                            // same byte order as on a little-endian host.
                            LittleEndianBlock block = new LittleEndianBlock(x0, x1, x2, x3, x4, x5, x6, x7, x8, x9, x10, x11, x12, x13, x14, x15);
                            keystreamPrefix = block.Prefix;
                        }

                        // Exactly one block is produced in this mode. Returning from inside the
                        // try still runs the finally that releases both buffers.
                        return;
                    }
                    // take is the number of whole input words this block covers, from 0 to 16.
                    // Example: words = 17 gives take 16 and then 1 on the next pass.
                    int take = Math.Min(words, 16);
                    words -= take;
                    uint lastWord;
                    // Each case XORs take words and then keeps the next keystream word in lastWord
                    // to supply the tail bytes. A case with no tail bytes simply leaves lastWord
                    // unused.
                    switch (take) {
                    case 16:
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x0;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x1;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x2;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x3;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x4;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x5;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x6;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x7;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x8;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x9;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x10;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x11;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x12;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x13;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x14;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x15;
                        // A full 16-word block has no keystream word left for tail bytes. The loop
                        // goes on, and the next block reaches case 0, which uses its x0.
                        continue;
                    case 15:
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x0;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x1;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x2;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x3;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x4;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x5;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x6;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x7;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x8;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x9;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x10;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x11;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x12;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x13;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x14;
                        lastWord = x15;
                        break;
                    case 14:
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x0;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x1;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x2;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x3;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x4;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x5;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x6;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x7;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x8;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x9;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x10;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x11;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x12;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x13;
                        lastWord = x14;
                        break;
                    case 13:
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x0;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x1;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x2;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x3;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x4;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x5;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x6;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x7;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x8;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x9;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x10;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x11;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x12;
                        lastWord = x13;
                        break;
                    case 12:
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x0;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x1;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x2;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x3;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x4;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x5;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x6;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x7;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x8;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x9;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x10;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x11;
                        lastWord = x12;
                        break;
                    case 11:
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x0;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x1;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x2;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x3;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x4;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x5;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x6;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x7;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x8;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x9;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x10;
                        lastWord = x11;
                        break;
                    case 10:
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x0;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x1;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x2;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x3;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x4;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x5;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x6;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x7;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x8;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x9;
                        lastWord = x10;
                        break;
                    case 9:
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x0;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x1;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x2;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x3;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x4;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x5;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x6;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x7;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x8;
                        lastWord = x9;
                        break;
                    case 8:
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x0;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x1;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x2;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x3;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x4;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x5;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x6;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x7;
                        lastWord = x8;
                        break;
                    case 7:
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x0;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x1;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x2;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x3;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x4;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x5;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x6;
                        lastWord = x7;
                        break;
                    case 6:
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x0;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x1;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x2;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x3;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x4;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x5;
                        lastWord = x6;
                        break;
                    case 5:
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x0;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x1;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x2;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x3;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x4;
                        lastWord = x5;
                        break;
                    case 4:
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x0;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x1;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x2;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x3;
                        lastWord = x4;
                        break;
                    case 3:
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x0;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x1;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x2;
                        lastWord = x3;
                        break;
                    case 2:
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x0;
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x1;
                        lastWord = x2;
                        break;
                    case 1:
                        outputWords[outputIndex++] = inputWords[inputIndex++] ^ x0;
                        lastWord = x1;
                        break;
                    case 0:
                        lastWord = x0;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                    }

                    // Tail bytes use lastWord low byte first, matching the little-endian byte
                    // order of the keystream. Example: lastWord = 0xAABBCCDD with 3 tail bytes
                    // XORs them with 0xDD, 0xCC and 0xBB.
                    while (tailBytes > 0) {
                        output[tailOut++] = (byte)(input[tailIn++] ^ ((byte)(lastWord & 0xff)));
                        tailBytes--;
                        lastWord >>= 8;
                    }
                }

                // When IsPooled is set the results were built in a separate word array and must be
                // copied back to the caller's buffer. The trailing bytes were already written
                // directly.
                if (outputBuffer.IsPooled) {
                    Buffer.BlockCopy(outputWords, 0, output, outputOffset, alignedBytes);
                }
            }
            finally {
                inputBuffer.Release();
                outputBuffer.Release();
            }
        }

        /// <summary>
        /// Only the counter and nonce are replaced; state0..state11 keep the constants and key from
        /// construction. setKey false keeps Initialize from reading the null key.
        /// </summary>
        protected override void SetNonceInternal(byte[] nonce, int counter) {
            Initialize(null, nonce, counter, false);
        }

        /// <summary>
        /// Produces one keystream block for the current counter and nonce and writes its first 32
        /// bytes out. Each call advances the counter by one block, so two calls in a row give
        /// output from consecutive blocks.
        /// </summary>
        protected override void ComputeHashCore(ArrayView<byte> buffer, IntPtr address) {
            // A null input with keystreamOnly true runs a single block and leaves it in
            // keystreamPrefix. No input or output array is touched.
            ProcessBlocks(null, 0, 0, null, 0, true);
            if (address != IntPtr.Zero) {
                // The struct is 32 bytes in explicit layout, so exactly 32 bytes are written at
                // address. With false, no clean-up of the old contents at that location is done
                // first.
                Marshal.StructureToPtr(keystreamPrefix, address, false);
                return;
            }
            // When no raw address is given, the buffer is converted and written through the
            // pointer that ajreh returns. lcgyf sits in finally, so it runs even if the
            // marshalling throws.
            svatu dst = (svatu)buffer;
            try {
                Marshal.StructureToPtr(keystreamPrefix, dst.ajreh(), false);
            }
            finally {
                dst.lcgyf();
            }
        }

        /// <summary>
        /// State words and the stored prefix are zeroed only when disposing is true. base.Dispose
        /// is reached on every path except the early return at the top.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(2368)) {
                return;
            }

            if (disposing) {
                state0 = 0;
                state1 = 0;
                state2 = 0;
                state3 = 0;
                state4 = 0;
                state5 = 0;
                state6 = 0;
                state7 = 0;
                state8 = 0;
                state9 = 0;
                state10 = 0;
                state11 = 0;
                state12 = 0;
                state13 = 0;
                state14 = 0;
                state15 = 0;
                keystreamPrefix = default(BlockPrefix);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// With setKey false, key may be null because it is read only inside the setKey branch. The
        /// counter and nonce words are reset on every call.
        /// </summary>
        private void Initialize(byte[] key, byte[] nonce, int counter, bool setKey) {
            if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(2372)) {
                return;
            }

            // state0..state3 take the fixed constants Const0 to Const3. The key fills
            // state4..state11 in little-endian word order.
            if (setKey) {
                LittleEndianReader keyWords = new LittleEndianReader(key);
                state0 = Const0;
                state1 = Const1;
                state2 = Const2;
                state3 = Const3;
                state4 = keyWords[0];
                state5 = keyWords[1];
                state6 = keyWords[2];
                state7 = keyWords[3];
                state8 = keyWords[4];
                state9 = keyWords[5];
                state10 = keyWords[6];
                state11 = keyWords[7];
            }

            LittleEndianReader nonceWords = new LittleEndianReader(nonce);
            // The int counter becomes the 32-bit block counter. Example: counter = 1 makes the
            // first block use counter 1 and the next use 2.
            state12 = (uint)counter;
            // The nonce bytes 0..11 fill three words, each read low byte first by
            // LittleEndianReader.
            state13 = nonceWords[0];
            state14 = nonceWords[1];
            state15 = nonceWords[2];
        }

        /// <summary>
        /// 64-byte overlay of sixteen little-endian words, with Prefix sharing the first 32 bytes.
        /// It is used on big-endian hosts to pull out the prefix in the same byte order as the
        /// little-endian path.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 64)]
        private struct LittleEndianBlock {
            [FieldOffset( 0)] public LittleEndianWord Word0;
            [FieldOffset( 4)] public LittleEndianWord Word1;
            [FieldOffset( 8)] public LittleEndianWord Word2;
            [FieldOffset(12)] public LittleEndianWord Word3;
            [FieldOffset(16)] public LittleEndianWord Word4;
            [FieldOffset(20)] public LittleEndianWord Word5;
            [FieldOffset(24)] public LittleEndianWord Word6;
            [FieldOffset(28)] public LittleEndianWord Word7;
            [FieldOffset(32)] public LittleEndianWord Word8;
            [FieldOffset(36)] public LittleEndianWord Word9;
            [FieldOffset(40)] public LittleEndianWord Word10;
            [FieldOffset(44)] public LittleEndianWord Word11;
            [FieldOffset(48)] public LittleEndianWord Word12;
            [FieldOffset(52)] public LittleEndianWord Word13;
            [FieldOffset(56)] public LittleEndianWord Word14;
            [FieldOffset(60)] public LittleEndianWord Word15;
            [FieldOffset( 0)] public BlockPrefix Prefix;
            /// <summary>
            /// Parameters map in order to Word0..Word15. Each uint goes through the implicit
            /// conversion to LittleEndianWord, which swaps bytes on big-endian hosts, so memory
            /// holds each word low byte first.
            /// </summary>
            public LittleEndianBlock(uint a, uint b, uint e, uint g, uint i, uint m, uint n, uint o, uint p, uint q, uint r, uint s, uint t, uint v, uint x, uint y) {
                if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(2376)) {
                    this = default(LittleEndianBlock);
                    return;
                }
                eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
                this = new LittleEndianBlock {
                    Word0 = a,
                    Word1 = b,
                    Word2 = e,
                    Word3 = g,
                    Word4 = i,
                    Word5 = m,
                    Word6 = n,
                    Word7 = o,
                    Word8 = p,
                    Word9 = q,
                    Word10 = r,
                    Word11 = s,
                    Word12 = t,
                    Word13 = v,
                    Word14 = x,
                    Word15 = y
                };
            }
        }

        /// <summary>
        /// 32-byte struct for the first eight keystream words, written to caller memory by
        /// ComputeHashCore. FirstByte shares offset 0 with Word0 and so is the lowest-addressed
        /// byte of Word0.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 32)]
        private struct BlockPrefix {
            [FieldOffset( 0)] public byte FirstByte;
            [FieldOffset( 0)] public uint Word0;
            [FieldOffset( 4)] public uint Word1;
            [FieldOffset( 8)] public uint Word2;
            [FieldOffset(12)] public uint Word3;
            [FieldOffset(16)] public uint Word4;
            [FieldOffset(20)] public uint Word5;
            [FieldOffset(24)] public uint Word6;
            [FieldOffset(28)] public uint Word7;
            /// <summary>
            /// FirstByte is assigned so that every field is set in the constructor. The write to
            /// Word0 then overwrites its byte, so the value that counts is a's byte at offset 0.
            /// </summary>
            public BlockPrefix(uint a, uint b, uint e, uint g, uint i, uint m, uint n, uint o) {
                eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
                FirstByte = 0;
                Word0 = a;
                Word1 = b;
                Word2 = e;
                Word3 = g;
                Word4 = i;
                Word5 = m;
                Word6 = n;
                Word7 = o;
            }
        }

        /// <summary>
        /// One 32-bit word whose bytes can be read at fixed offsets 0..3. Value holds the word as
        /// Set stores it, byte-swapped on big-endian hosts so the bytes in memory are low first.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 4)]
        private struct LittleEndianWord {
            [FieldOffset(0)] public byte Byte0;
            [FieldOffset(1)] public byte Byte1;
            [FieldOffset(2)] public byte Byte2;
            [FieldOffset(3)] public byte Byte3;
            [FieldOffset(0)] public uint Value;
            /// <summary>
            /// The struct is cleared first so every field is set, then the four bytes are placed at
            /// offsets 0..3. Value then reads those bytes in host byte order.
            /// </summary>
            public LittleEndianWord(byte a, byte b, byte e, byte g) {
                eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
                this = default(LittleEndianWord);
                Byte0 = a;
                Byte1 = b;
                Byte2 = e;
                Byte3 = g;
            }

            public LittleEndianWord(uint a) {
                eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
                this = default(LittleEndianWord);
                Set(a);
            }

            /// <summary>
            /// On a big-endian host the two masked rotations reverse the byte order. Example:
            /// 0x11223344 gives 0x00330011 | 0x44002200 = 0x44332211. On a little-endian host the
            /// value is stored as it is.
            /// </summary>
            public void Set(uint a) {
                Value = ((BitConverter.IsLittleEndian ? true : false) ? a : RotateLeft8(a & 0xff00ff00u) | RotateRight8(a & 0x00ff00ffu));
            }

            private static uint RotateRight8(uint a) {
                return (a >> 8) | (a << 24);
            }

            private static uint RotateLeft8(uint a) {
                return (a << 8) | (a >> 24);
            }

            public static implicit operator LittleEndianWord(uint a) {
                return new LittleEndianWord(a);
            }

            /// <summary>
            /// Returns the stored Value without swapping it back. On a big-endian host, converting
            /// a uint in and back out gives the byte-reversed number.
            /// </summary>
            public static implicit operator uint(LittleEndianWord a) {
                return a.Value;
            }
        }

        /// <summary>
        /// Reads 32-bit little-endian words from a byte array by word index. It keeps a reference
        /// to the array and does not copy it.
        /// </summary>
        private struct LittleEndianReader {
            private byte[] bytes;

            public LittleEndianReader(byte[] a) {
                eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
                bytes = a;
            }

            public uint this[int index] {
                get {
                    // Word index n covers bytes 4n..4n+3, lowest byte first. Example: bytes 01 02
                    // 03 04 give 0x04030201. An array shorter than 4n+4 bytes throws
                    // IndexOutOfRangeException.
                    int i = 4 * index;
                    uint result = (((uint)bytes[i++] | ((uint)bytes[i++] << 8)) | ((uint)bytes[i++] << 16) | ((uint)bytes[i] << 24));
                    return result;
                }
            }
        }
    }
}
