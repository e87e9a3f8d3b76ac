namespace pelletro
{
	using System;
	using System.IO;

	/// <summary>
	/// A read-only view of another stream; with leaveOpen, closing it leaves that stream open.
	/// </summary>
	internal class fhicc : Stream
	{
		private readonly Stream inner;
		private readonly bool leaveOpen;

		public fhicc(Stream inner, bool leaveOpen)
		{
			if (inner == null)
				throw new ArgumentNullException("inner");
			this.inner = inner;
			this.leaveOpen = leaveOpen;
		}

		public override bool CanRead { get { return true; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return false; } }
		public override long Length { get { throw new NotSupportedException(); } }

		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return inner.Read(buffer, offset, count);
		}

		public override void Flush()
		{
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && !leaveOpen)
				inner.Dispose();
			base.Dispose(disposing);
		}
	}
}
