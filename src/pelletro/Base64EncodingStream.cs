using System;
using System.IO;

namespace pelletro
{
    /// <summary>
    /// Stream that encodes incoming data into Base64.
    /// </summary>
    internal class Base64EncodingStream : FinishOnCloseStream
    {
        /// <summary>
        /// Characters in a row for Base64 part (excluding CRLF at the end)
        /// </summary>
        private const int LineLength = 76;

        /// <summary>
        /// The CR LF pair (bytes 13 and 10) ends every encoded line.
        /// </summary>
        public static readonly byte[] CrLf;

        private readonly Stream inner;
        private readonly byte[] buffer;
        private int count;

        static Base64EncodingStream()
        {
            byte[] bytes = new byte[2];
            bytes[0] = 13;
            bytes[1] = 10;
            CrLf = bytes;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Base64EncodingStream"/> class.
        /// </summary>
        public Base64EncodingStream(Stream inner)
        {
            if (inner == null)
            {
                throw new ArgumentNullException("inner");
            }

            this.inner = inner;
            // 57 input bytes encode to exactly 76 Base64 characters (57 / 3 × 4), which is one
            // full line of LineLength.
            this.buffer = new byte[57];
        }

        /// <summary>
        /// Gets a value indicating whether the current stream supports reading.
        /// </summary>
        public override bool CanRead
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current stream supports seeking.
        /// </summary>
        public override bool CanSeek
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current stream supports writing.
        /// This is a wrapping stream, so this value is copied from wrapped
        /// stream.
        /// </summary>
        public override bool CanWrite
        {
            get
            {
                return this.inner.CanWrite;
            }
        }

        /// <summary>
        /// Gets the length in bytes of the stream.
        /// </summary>
        /// <remarks>
        /// This is the underlying stream's length. It doesn't compute the
        /// length of the base64 result.
        /// </remarks>
        public override long Length
        {
            get
            {
                return this.inner.Length;
            }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override long Position
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Finishes the base64 stream by encoding the buffered bytes.
        /// </summary>
        protected override void Finish()
        {
            // The leftover bytes become a shorter, padded final line. inner is always closed here,
            // even when nothing was buffered.
            if (this.count > 0)
                this.EncodeBuffer();

            this.inner.Close();
        }

        /// <summary>
        /// Flushes the wrapped stream. Bytes still held in the buffer are
        /// written when the stream is finished.
        /// </summary>
        public override void Flush()
        {
            this.inner.Flush();
        }

        /// <summary>
        /// Reading from a Base64 stream is not supported.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Moving within a stream is not supported.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Moving within a stream is not supported.
        /// </summary>
        public override void SetLength(long v)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes a sequence of bytes to the Base64 stream and advances the current
        /// position within this stream by the number of bytes written.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            // Top up a partly filled buffer first, so bytes stay in order across Write calls.
            if (this.count > 0)
            {
                int toCopy = this.buffer.Length - this.count;
                if (count < toCopy)
                {
                    toCopy = count;
                }

                Array.Copy(buffer, offset, this.buffer, this.count, toCopy);
                this.count += toCopy;
                offset += toCopy;
                count -= toCopy;
                if (this.count != this.buffer.Length)
                {
                    // The input ran out before the buffer reached 57 bytes. The bytes stay
                    // buffered until a later write or until the stream is finished.
                    return;
                }

                this.EncodeBuffer();
            }

            // Whole 57-byte blocks are encoded straight from the caller's array, without copying
            // through the buffer.
            while (count >= this.buffer.Length)
            {
                this.EncodeLine(buffer, offset, this.buffer.Length);
                offset += this.buffer.Length;
                count -= this.buffer.Length;
            }

            if (count > 0)
            {
                // Fewer than 57 bytes remain, and the buffer is empty at this point, so they are
                // copied to its start.
                Array.Copy(buffer, offset, this.buffer, 0, count);
                this.count = count;
            }
        }

        /// <summary>
        /// Encodes the buffered bytes into the wrapped stream.
        /// </summary>
        private void EncodeBuffer()
        {
            int length = this.count;
            // count is reset before encoding, so the buffer is treated as empty even if the write
            // to inner throws.
            this.count = 0;

            this.EncodeLine(this.buffer, 0, length);
        }

        /// <summary>
        /// Encodes bytes from the buffer into a line of the wrapped stream.
        /// </summary>
        /// <param name="data">Buffer to encode from.</param>
        /// <param name="offset">Offset from the buffer start.</param>
        /// <param name="length">Count of bytes to encode.</param>
        private void EncodeLine(byte[] data, int offset, int length)
        {
            // For a full 57-byte block this is 76 characters. A shorter final block gets '='
            // padding.
            string text = Convert.ToBase64String(data, offset, length);
            byte[] bytes = Rebex.EncodingTools.ASCII.GetBytes(text);
            this.inner.Write(bytes, 0, bytes.Length);

            this.inner.Write(CrLf, 0, CrLf.Length);
        }
    }
}
