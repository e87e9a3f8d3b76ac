/*
 * Builds counter-mode encryption on top of another ICryptoTransform. TransformBlock fills an
 * internal buffer with consecutive values of the counter and runs the wrapped transform over that
 * buffer in place. It then XORs the result into the output. The counter array is held by reference
 * and incremented in place, so the caller's array moves forward across calls and the keystream
 * continues from one call to the next. Block-size and capability properties pass straight through
 * to the wrapped transform.
 */
using System;
using System.Linq;

namespace pelletro
{
    class CounterModeTransform : System.Security.Cryptography.ICryptoTransform
    {
        readonly int blockSize;
        readonly System.Security.Cryptography.ICryptoTransform transform;
        readonly byte[] counter;
        readonly byte[] block;

        public CounterModeTransform(System.Security.Cryptography.ICryptoTransform transform, byte[] counter)
        {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            // The counter length sets the block size, and the buffer is the largest multiple of it
            // that fits in 4096 bytes. Example: a 16-byte counter gives 4096 and a 12-byte counter
            // gives 4092. An empty counter makes the size calculation divide by zero.
            this.blockSize = counter.Length;
            this.counter = counter;
            this.transform = transform;
            //Make the block size an integer multiple of the counter.
            this.block = new byte[4096 / this.blockSize * this.blockSize];
        }
        
        /// <summary>
        /// This property and the three below report the wrapped transform's values, not values
        /// derived from the counter length.
        /// </summary>
        public bool CanReuseTransform
        {
            get { return transform.CanReuseTransform; }
        }

        public bool CanTransformMultipleBlocks
        {
            get { return transform.CanTransformMultipleBlocks; }
        }

        public int InputBlockSize
        {
            get { return transform.InputBlockSize; }
        }

        public int OutputBlockSize
        {
            get { return transform.OutputBlockSize; }
        }

        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            // Input must be whole counter-sized blocks, because each block of input uses one full
            // encrypted counter value.
            if (inputCount % blockSize != 0)
            {
                throw new ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(93868));
            }
            int returnCount = inputCount;
            while (inputCount > 0)
            {
                // Work is done in chunks of at most block.Length bytes. Example: 10000 bytes with
                // a 16-byte counter take chunks of 4096, 4096 and 1808.
                int prepareCounter = Math.Min(block.Length, inputCount);
                for (int i = 0, n = prepareCounter; n > 0; n -= blockSize, i += blockSize)
                {
                    // The current counter value is copied in before the increment, so the first
                    // block of a call uses the value the caller's array held on entry.
                    Array.Copy(counter, 0, block, i, blockSize);
                    byte carry = 1;
                    int k = blockSize;
                    // The counter is incremented as a big-endian number, from the last byte back.
                    // Example: ...01 FF becomes ...02 00. A counter of all 0xFF bytes wraps to all
                    // zeros.
                    while (carry > 0 && k > 0)
                    {
                        if (unchecked(++counter[--k]) != 0) //Increment each element, starting from the rightmost element (last), until we've reached the last one or the last byte didn't overflow
                        {
                            carry = 0;
                        }
                    }
                }
                // The chunk of counter values is encrypted in place to become keystream. The
                // return value of the wrapped call is not used.
                transform.TransformBlock(block, 0, prepareCounter, block, 0);
                for (int i = 0; i < prepareCounter; i++)
                {
                    outputBuffer[outputOffset++] = (byte)(inputBuffer[inputOffset++] ^ block[i]);
                }
                inputCount -= prepareCounter;
            }
            // Reports the original input length, because inputCount has been counted down to zero
            // by the loop.
            return returnCount;
        }

        public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Disposes only the wrapped transform. The counter array and the keystream buffer are not
        /// cleared.
        /// </summary>
        public void Dispose()
        {
            if (transform != null)
            {
                transform.Dispose();
            }
        }
    }
}
