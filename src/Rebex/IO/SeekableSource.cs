using System.IO;

namespace Rebex.IO
{
	/// <summary>
	/// A source of data that can be positioned and read, such as a remote file.
	/// </summary>
	internal abstract class SeekableSource
	{
		public abstract void Seek(SeekOrigin origin, long offset);

		public abstract int Read(byte[] buffer, int offset, int count);
	}
}
