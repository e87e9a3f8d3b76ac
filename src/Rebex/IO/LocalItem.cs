/*
 * Takes a one-time snapshot of a local file or directory and exposes it through cached fields.
 * Both constructors funnel into Initialize, which reads a FileSystemInfo once. Later getters
 * return those cached values, and most of them first call EnsureExists, so a missing item throws
 * rather than returning defaults. The time setters write to disk through SetFileTimes and then
 * update the cache. GetFiles and GetDirectories build child items that inherit this item's
 * relative path, and the static checksum helpers open a file, seek and hash it.
 * LocalItemCollection pairs its base list with a dictionary keyed by FullPath to reject duplicates
 * and look items up by path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Rebex;
using pelletro;

namespace Rebex.IO
{
	// Represents a file or directory inside local file system.
	public class LocalItem : FileSystemItem
	{
		/// <summary>
		/// Set from FileSystemInfo.Exists in Initialize; a path with a trailing separator that
		/// names a file also leaves this false, and most members check it through EnsureExists.
		/// </summary>
		private bool exists;
		private long length;
		private DateTime? lastWriteTime;
		private DateTime? lastAccessTime;
		private DateTime? creationTime;
		private FileAttributes attributes;
		private bool isFile;
		private bool isDirectory;
		private bool isLink;
		private bool linkResolved;
		private string name;
		/// <summary>
		/// Path as the caller gave it, with any trailing separator put back; fullPath instead comes
		/// from FileSystemInfo.FullName, so it is absolute.
		/// </summary>
		private string path;
		private string fullPath;

		/// <summary>
		/// Used when listing children, where the FileSystemInfo is already known and no trailing
		/// separator applies.
		/// </summary>
		private LocalItem(FileSystemInfo info, string path)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
			Initialize(info, path, null);
		}

		// Reads the file or directory at the path; a trailing separator asks for a directory.
		public LocalItem(string path)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
			char? separator = null;
			string itemPath = path;
			// Length > 1 keeps a bare "/" or "\" intact. For example "logs/" gives separator '/'
			// and itemPath "logs", and "logs" is then checked as a directory.
			if (path.Length > 1 && (path.EndsWith("\\") || path.EndsWith("/")))
			{
				separator = path[path.Length - 1];
				itemPath = path.Substring(0, path.Length - 1);
			}
			// Anything that is not an existing directory becomes a FileInfo, including paths that
			// do not exist at all; Initialize then sees Exists as false.
			FileSystemInfo info = Directory.Exists(itemPath) ? (FileSystemInfo)new DirectoryInfo(itemPath) : new FileInfo(itemPath);
			Initialize(info, itemPath, separator);
		}

		/// <summary>
		/// Builds an item marked missing from a path alone. The name is the text after the last '\'
		/// or '/', so "a/b.txt" gives "b.txt", and fullPath is a root string joined to the path
		/// with the platform separator, after three substrings are replaced by that separator.
		/// </summary>
		private void InitializeFromPath(string itemPath)
		{
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(880))
				return;
			exists = false;
			int index = itemPath.LastIndexOfAny(new char[] { '\\', '/' });
			name = itemPath.Substring(index + 1);
			path = itemPath;
			string separator = System.IO.Path.DirectorySeparatorChar.ToString();
			string root = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(35140);
			fullPath = root + separator + itemPath;
			fullPath = fullPath
				.Replace(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(35146), separator)
				.Replace(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(35154), separator)
				.Replace(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(35162), separator);
		}

		private void Initialize(FileSystemInfo info, string itemPath, char? separator)
		{
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(884))
				return;
			FileInfo file = info as FileInfo;
			name = info.Name;
			// Adding a null char? to a string adds nothing, so the separator is restored only when
			// the caller supplied one: "logs/" keeps "logs/", while "logs" stays "logs".
			path = itemPath + separator;
			fullPath = info.FullName + separator;
			exists = info.Exists;
			// A trailing separator asked for a directory, so a file found at that path is treated
			// as missing.
			if (separator.HasValue && file != null)
				exists = false;
			// For a missing item the remaining fields keep their defaults: false, 0 and null
			// times.
			if (!exists)
				return;
			if (file != null)
			{
				isFile = true;
				isDirectory = false;
				length = file.Length;
			}
			else
			{
				isFile = false;
				isDirectory = true;
				// Directories always report a length of 0.
				length = 0L;
			}
			// Any reparse point counts as a link, whatever kind it is.
			isLink = (info.Attributes & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint;
			// FileSystemInfo returns these times in local time, and the time setters below store
			// the same kind of value back.
			lastWriteTime = info.LastWriteTime;
			lastAccessTime = info.LastAccessTime;
			creationTime = info.CreationTime;
			attributes = info.Attributes;
		}

		/// <summary>
		/// Guards every member that reads disk-derived state; Name, Path, FullPath, Attributes and
		/// Exists skip this check.
		/// </summary>
		private void EnsureExists()
		{
			if (!exists)
				throw new InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(35170));
		}

		private void ResolveLink()
		{
			if (isLink && !linkResolved)
				linkResolved = true;
		}

		// Indicates whether the item exists.
		public bool Exists
		{
			get
			{
				return exists;
			}
		}

		// The size, in bytes, of the current file.
		public override long Length
		{
			get
			{
				EnsureExists();
				return length;
			}
		}

		protected override DateTime? GetLastWriteTime()
		{
			EnsureExists();
			return lastWriteTime;
		}

		// Sets the date and time that is the last time the file was written to.
		public void SetLastWriteTime(DateTime date)
		{
			// The cached value is updated only after SetFileTimes returns without throwing, so a
			// failed write leaves the old value in place.
			EnsureExists();
			SetFileTimes(null, null, date);
			lastWriteTime = date;
		}

		protected override DateTime? GetLastAccessTime()
		{
			EnsureExists();
			return lastAccessTime;
		}

		// Sets the date and time that is the last time the file was accessed.
		public void SetLastAccessTime(DateTime date)
		{
			EnsureExists();
			SetFileTimes(null, date, null);
			lastAccessTime = date;
		}

		protected override DateTime? GetCreationTime()
		{
			EnsureExists();
			return creationTime;
		}

		// Sets the date and time that is the creation time of the file.
		public void SetCreationTime(DateTime date)
		{
			EnsureExists();
			SetFileTimes(date, null, null);
			creationTime = date;
		}

		// Gets a value indicating whether the item is a file.
		public override bool IsFile
		{
			get
			{
				EnsureExists();
				ResolveLink();
				return isFile;
			}
		}

		// Gets a value indicating whether the item is a directory.
		public override bool IsDirectory
		{
			get
			{
				EnsureExists();
				ResolveLink();
				return isDirectory;
			}
		}

		// Gets a value indicating whether the item is a link.
		public override bool IsLink
		{
			get
			{
				EnsureExists();
				return isLink;
			}
		}

		public override string Name
		{
			get
			{
				return name;
			}
		}

		public override string Path
		{
			get
			{
				return path;
			}
		}

		internal void vousm(string p0)
		{
			path = p0;
		}

		public string FullPath
		{
			get
			{
				return fullPath;
			}
		}

		public override string ToString()
		{
			return fullPath;
		}

		// Deletes current file or directory.
		public void Delete()
		{
			EnsureExists();
			// Relies on the cached isFile. The one-argument Directory.Delete removes only an empty
			// directory and throws otherwise.
			if (isFile)
				File.Delete(fullPath);
			else
				Directory.Delete(fullPath);
		}

		public FileAttributes Attributes
		{
			get
			{
				return attributes;
			}
		}

		public LocalItem[] GetFiles()
		{
			EnsureExists();
			// IsDirectory also runs EnsureExists; a file makes this throw, with FullPath included
			// in the exception.
			if (!IsDirectory)
				throw gwytt.CreateNotDirectoryException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(35224), new object[] { FullPath });
			List<LocalItem> items = new List<LocalItem>();
			FileInfo[] files = new DirectoryInfo(fullPath).GetFiles();
			foreach (FileInfo file in files)
			{
				// The child's path is this item's path combined with the child name, so relative
				// paths stay relative, while the child's fullPath comes from its own FileInfo.
				LocalItem item = new LocalItem(file, System.IO.Path.Combine(path, file.Name));
				// Drops entries that turned out missing or of the wrong kind by the time each
				// child was read.
				if (item.Exists && item.IsFile)
					items.Add(item);
			}
			return items.ToArray();
		}

		public LocalItem[] GetDirectories()
		{
			EnsureExists();
			if (!IsDirectory)
				throw gwytt.CreateNotDirectoryException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(35224), new object[] { FullPath });
			List<LocalItem> items = new List<LocalItem>();
			DirectoryInfo[] directories = new DirectoryInfo(fullPath).GetDirectories();
			foreach (DirectoryInfo directory in directories)
			{
				LocalItem item = new LocalItem(directory, System.IO.Path.Combine(path, directory.Name));
				if (item.Exists && item.IsDirectory)
					items.Add(item);
			}
			return items.ToArray();
		}

		// Returns CRC32 checksum of current file.
		public long ComputeCrc32()
		{
			EnsureExists();
			if (!IsFile)
				throw gwytt.CreateNotFileException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(35298), new object[] { FullPath });
			Crc32Checksum crc = new Crc32Checksum();
			// The stream is disposed in the finally block even if ProcessStream throws; the
			// checksum is read only after a full pass.
			Stream stream = gwytt.OpenRead(fullPath);
			try
			{
				crc.ProcessStream(stream);
			}
			finally
			{
				if (stream != null)
					((IDisposable)stream).Dispose();
			}
			return crc.Value;
		}

		public static Checksum GetChecksum(string path, ChecksumAlgorithm algorithm)
		{
			// Offset 0 and count -1 request the whole file.
			return GetChecksum(path, algorithm, 0L, -1L);
		}

		public static Checksum GetChecksum(string path, ChecksumAlgorithm algorithm, long offset, long count)
		{
			return GetFileChecksum(path, algorithm, offset, count, null);
		}

		internal static Checksum GetFileChecksum(string path, ChecksumAlgorithm algorithm, long offset, long count, gwytt.FileOpenOptions options)
		{
			AlgorithmNames.CheckChecksumAlgorithm(algorithm, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25696));
			FileStream stream;
			// Without options the file is opened through jvxya, and with options through OpenFile;
			// both open the file for reading and share it for reading only.
			if (options == null)
				stream = gwytt.jvxya(path, FileMode.Open, FileAccess.Read, FileShare.Read);
			else
				stream = gwytt.OpenFile(path, FileMode.Open, FileAccess.Read, FileShare.Read, options);
			try
			{
				// Seeks only for a positive offset, so a zero or negative offset reads from the
				// start.
				if (offset > 0L)
					stream.Seek(offset, SeekOrigin.Begin);
				return ComputeChecksum(stream, algorithm, count);
			}
			finally
			{
				stream.Close();
			}
		}

		internal static Checksum ComputeChecksum(Stream stream, ChecksumAlgorithm algorithm, long count)
		{
			// A negative count is sent as 0, so GetChecksum's default of -1 arrives here as 0; a
			// count of 5000 passes through as 5000.
			byte[] hash = Checksum.Compute(stream, algorithm, null, (ulong)(count < 0L ? 0L : count), 0U);
			return new Checksum(algorithm, hash);
		}

		private void SetFileTimes(DateTime? creation, DateTime? lastAccess, DateTime? lastWrite)
		{
			if (!eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(896))
				return;
			// Each requested time becomes a one-element array, and times not given stay null, so
			// only the requested time is passed to SetFileTime.
			rucst.akjov[] creationTimes = creation.HasValue ? new rucst.akjov[] { rucst.rvllv(creation.Value) } : null;
			rucst.akjov[] lastAccessTimes = lastAccess.HasValue ? new rucst.akjov[] { rucst.rvllv(lastAccess.Value) } : null;
			rucst.akjov[] lastWriteTimes = lastWrite.HasValue ? new rucst.akjov[] { rucst.rvllv(lastWrite.Value) } : null;
			// The handle is closed in the finally block even when either check below throws.
			IntPtr handle = rucst.CreateFile(fullPath, 1073741824u, 1u, IntPtr.Zero, 3u, 128u, IntPtr.Zero);
			try
			{
				// If zkzqo reports true for the handle, an IOException is thrown before any time
				// is written.
				if (rucst.zkzqo(handle))
					throw new IOException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(35362));
				if (!rucst.SetFileTime(handle, creationTimes, lastAccessTimes, lastWriteTimes))
					throw new IOException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(35526));
			}
			finally
			{
				rucst.CloseHandle(handle);
			}
		}
	}

	// Represents a typed collection of LocalItem objects.
	public class LocalItemCollection : FileSystemItemCollection, System.Collections.Generic.ICollection<LocalItem>, System.Collections.Generic.IEnumerable<LocalItem>, System.Collections.IEnumerable
	{
		/// <summary>
		/// Maps FullPath to item. Add, InsertItem and Remove keep it in step with the base list,
		/// and it is excluded from serialization.
		/// </summary>
		[NonSerialized]
		private Dictionary<string, LocalItem> itemsByPath;

		public LocalItemCollection()
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
			itemsByPath = new Dictionary<string, LocalItem>();
		}

		/// <summary>
		/// Only LocalItem instances are accepted, which makes the casts to LocalItem in Add,
		/// InsertItem and Remove valid.
		/// </summary>
		protected override void CheckItem(FileSystemItem item)
		{
			if (item is LocalItem)
				return;
			throw new InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(35654));
		}

		public void Add(LocalItem item)
		{
			Add(((FileSystemItem)item));
		}

		[fjudq(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Add(FileSystemItem item)
		{
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(900))
				return;
			if (item == null)
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(33986));
			CheckItem(item);
			LocalItem localItem = (LocalItem)item;
			// Duplicates are rejected before base.Add so the list and the index never diverge.
			// Keys use the dictionary's default case-sensitive comparer, so "C:\A" and "c:\a" can
			// both be added.
			if (itemsByPath.ContainsKey(localItem.FullPath))
				throw new ArgumentException(TextHelper.Format(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(33998), new object[] { localItem.FullPath }));
			base.Add(item);
			itemsByPath.Add(localItem.FullPath, localItem);
		}

		public void AddRange(IEnumerable<LocalItem> collection)
		{
			if (collection == null)
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(33962));
			// Items added here pass through the base implementation; whether they reach the path
			// index depends on it routing through Add or InsertItem.
			base.AddRange(System.Linq.Enumerable.Cast<FileSystemItem>(collection));
		}

		[fjudq(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal override void InsertItem(int index, FileSystemItem item)
		{
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(904))
				return;
			if (item == null)
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(33986));
			CheckItem(item);
			LocalItem localItem = (LocalItem)item;
			// Same duplicate rule as Add, applied to positional inserts; the index entry is added
			// only after base.InsertItem succeeds.
			if (itemsByPath.ContainsKey(localItem.FullPath))
				throw new ArgumentException(TextHelper.Format(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(33998), new object[] { localItem.FullPath }));
			base.InsertItem(index, item);
			itemsByPath.Add(localItem.FullPath, localItem);
		}

		public bool Contains(LocalItem item)
		{
			return base.Contains(((FileSystemItem)item));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[fjudq(false)]
		public bool Contains(FileSystemItem item)
		{
			return base.Contains(item);
		}

		/// <summary>
		/// A FullPath match answers at once; any other string falls back to the base lookup.
		/// </summary>
		public override bool Contains(string path)
		{
			if (itemsByPath.ContainsKey(path))
				return true;
			return base.Contains(path);
		}

		public void CopyTo(LocalItem[] array, int arrayIndex)
		{
			base.CopyTo(array, arrayIndex);
		}

		bool System.Collections.Generic.ICollection<LocalItem>.IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public bool Remove(LocalItem item)
		{
			return Remove(((FileSystemItem)item));
		}

		[fjudq(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool Remove(FileSystemItem item)
		{
			// The index entry is removed only if the base list actually held the item, so a
			// missing item leaves the dictionary untouched.
			if (!base.Remove(item))
				return false;
			itemsByPath.Remove(((LocalItem)item).FullPath);
			return true;
		}

		public new IEnumerator<LocalItem> GetEnumerator()
		{
			return midhr.barcs<LocalItem>(this).GetEnumerator();
		}

		public new LocalItem this[int index]
		{
			get
			{
				return (LocalItem)base[index];
			}
		}

		// Gets the LocalItem with the specified path.
		public new LocalItem this[string path]
		{
			get
			{
				LocalItem item;
				// Exact FullPath keys are found in the dictionary; anything else goes to the base
				// indexer, and its result is cast to LocalItem.
				if (itemsByPath.TryGetValue(path, out item))
					return item;
				return (LocalItem)base[path];
			}
		}
	}
}
namespace pelletro
{
	using System;

	/// <summary>
	/// An InvalidOperationException subtype that carries only a message.
	/// </summary>
	internal class kkpvb : InvalidOperationException
	{
		public kkpvb(string message)
			: base(message)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
		}
	}
}
