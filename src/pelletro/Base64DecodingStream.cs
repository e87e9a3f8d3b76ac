using System;
using System.IO;

namespace pelletro
{
    /// <summary>
    /// Stream that decodes incoming Base64 data.
    /// </summary>
    internal class Base64DecodingStream : FinishOnCloseStream
    {
        /// <summary>
        /// This write-only stream buffers Base64 characters and writes the decoded bytes to inner.
        /// </summary>
        private readonly Stream inner;
        private readonly char[] buffer;
        private readonly bool ownsInner;
        private readonly Func<FormatException, Exception> createException;
        private int count;

        /// <summary>
        /// Initializes a new instance of the <see cref="Base64DecodingStream"/> class.
        /// </summary>
        public Base64DecodingStream(Stream inner, bool ownsInner, Func<FormatException, Exception> createException)
        {
            if (inner == null)
            {
                throw new ArgumentNullException("inner");
            }

            // 1024 is a multiple of 4, so a full buffer always decodes without padding.
            buffer = new char[1024];

            this.inner = inner;
            this.ownsInner = ownsInner;
            this.createException = createException;
        }

        /// <summary>
        /// Not used.
        /// </summary>
        public override void Flush()
        {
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
        /// </summary>
        public override bool CanWrite
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Not supported.
        /// </summary>

        public override long Length
        {
            get
            {
                throw new NotSupportedException();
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
        /// Finishes base64 decoding
        /// </summary>
        protected override void Finish()
        {
            // Characters still held are decoded before inner is closed or flushed, so the final
            // partial group is not lost.
            this.DecodeBuffer();

            // inner is closed only when this stream owns it. Otherwise it is just flushed and left
            // open for the caller.
            if (this.ownsInner)
                this.inner.Close();
            else
                this.inner.Flush();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                byte value = buffer[offset];

                offset++;
                count--;

                // Whitespace, '!' and '=' are dropped. Padding is rebuilt in DecodeBuffer from the
                // character count.
                if (IsWhitespace(value) || value == '=')
                    continue;

                // Any other byte outside the Base64 alphabet is silently skipped, not rejected.
                if (!IsBase64Char(value))
                    continue;

                this.buffer[this.count] = (char)value;
                this.count++;

                // The buffer is decoded as soon as it fills, so a write of any length never
                // overruns the 1024-character array.
                if (this.count < this.buffer.Length)
                    continue;

                this.DecodeBuffer();
            }
        }

        private void DecodeBuffer()
        {
            // Nothing buffered means nothing is written.
            if (this.count == 0)
                return;

            // r is the number of characters missing to reach a whole group of 4. For example,
            // count 1026 gives 4 - 2 = 2, so two '=' are appended. A value of 4 means the count is
            // already aligned.
            int r = 4 - this.count % 4;
            if (r < 4)
            {
                if (r == 3)
                {
                    this.buffer[this.count] = 'M';
                    this.count++;
                    r = 2;
                }
                for (int i = 0; i < r; i++)
                    this.buffer[this.count + i] = '=';
                this.count += r;
            }

            byte[] decoded;
            try
            {
                // The padded buffer length is always a multiple of 4.
                decoded = Convert.FromBase64CharArray(this.buffer, 0, this.count);
            }
            catch (FormatException error)
            {
                // A null createException rethrows the original FormatException. Otherwise the
                // exception built from it is thrown.
                Exception toThrow = this.createException != null ? this.createException(error) : error;
                throw toThrow;
            }

            this.inner.Write(decoded, 0, decoded.Length);
            // count is reset only after a successful write, so a failed decode or write leaves the
            // buffered characters in place.
            this.count = 0;
        }

        /// <summary>
        /// Determines whether a character is a whitespace or ignored character.
        /// </summary>
        /// <param name="value">Character to test.</param>
        /// <returns><b>true</b> if character is to be skipped, <b>false</b> otherwise.</returns>
        private static bool IsWhitespace(byte value)
        {
            // Space, tab, CR, LF and '!' are all treated as skippable.
            switch (value)
            {
                case 32:
                case (byte)'\t':
                case (byte)'\r':
                case (byte)'\n':
                case (byte)'!':
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether a character is in base64 character set
        /// </summary>
        /// <param name="value">Character to test.</param>
        /// <returns><b>true</b> if character is a Base64 character, <b>false</b> otherwise.</returns>
        private static bool IsBase64Char(byte value)
        {
            // This is the standard Base64 alphabet without '='. URL-safe '-' and '_' are not
            // accepted.
            switch (value)
            {
                case (byte)'+':
                case (byte)'/':
                    return true;
            }

            if (value >= 'a' && value <= 'z')
                return true;

            if (value >= 'A' && value <= 'Z')
                return true;

            if (value >= '0' && value <= '9')
                return true;

            return false;
        }
    }
}
