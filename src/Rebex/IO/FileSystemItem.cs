using System;

namespace Rebex.IO
{
	/// <summary>
	/// A file, directory or link of a local or remote file system.
	/// </summary>
	public abstract class FileSystemItem
	{
		public abstract string Name { get; }

		public abstract string Path { get; }

		public abstract long Length { get; }

		public abstract bool IsFile { get; }

		public abstract bool IsDirectory { get; }

		public abstract bool IsLink { get; }

		/// <summary>
		/// Gets the time the item was last written to, or null when unknown.
		/// </summary>
		public DateTime? LastWriteTime
		{
			get { return GetLastWriteTime(); }
		}

		/// <summary>
		/// Gets the time the item was last accessed, or null when unknown.
		/// </summary>
		public DateTime? LastAccessTime
		{
			get { return GetLastAccessTime(); }
		}

		/// <summary>
		/// Gets the time the item was created, or null when unknown.
		/// </summary>
		public DateTime? CreationTime
		{
			get { return GetCreationTime(); }
		}

		protected abstract DateTime? GetLastWriteTime();

		protected abstract DateTime? GetLastAccessTime();

		protected abstract DateTime? GetCreationTime();
	}
}
