namespace pelletro
{
    using System;
    using System.IO;

    /// <summary>
    /// A stream that DER data is written to; when it is closed, the data is decoded into the
    /// target.
    /// </summary>
    internal partial class mcuqp : Stream
    {
        private readonly hstaz target;
        private readonly MemoryStream data = new MemoryStream();
        private bool decoded;

        public mcuqp(hstaz target)
        {
            if (target == null)
                throw new ArgumentNullException("target");
            this.target = target;
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return !decoded; } }
        public override long Length { get { return data.Length; } }

        public override long Position
        {
            get { return data.Length; }
            set { throw new NotSupportedException(); }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (decoded)
                throw new ObjectDisposedException("mcuqp");
            data.Write(buffer, offset, count);
        }

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !decoded)
            {
                decoded = true;
                wrglr(target, data.ToArray());
            }
            base.Dispose(disposing);
        }
    }
}
