namespace pelletro
{
    using System;
    using System.IO;
    using Rebex.IO;

    /// <summary>
    /// File access helpers of the library.
    /// </summary>
    internal static partial class gwytt
    {
        internal static FileStream jvxya(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return new FileStream(path, mode, access, share);
        }

        /// <summary>
        /// Creates (or overwrites) a file for writing.
        /// </summary>
        internal static Stream CreateFile(string path)
        {
            return jvxya(path, FileMode.Create, FileAccess.Write, FileShare.None);
        }

        /// <summary>
        /// Options of a file opened by OpenFile.
        /// </summary>
        internal sealed class FileOpenOptions
        {
            internal int BufferSize = 4096;
            internal FileOptions Options = FileOptions.None;
        }

        /// <summary>
        /// Opens an existing file for reading, letting others read it too.
        /// </summary>
        internal static FileStream OpenRead(string path)
        {
            return jvxya(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        internal static FileStream OpenFile(string path, FileMode mode, FileAccess access, FileShare share, FileOpenOptions options)
        {
            return new FileStream(path, mode, access, share, options.BufferSize, options.Options);
        }

        /// <summary>
        /// The local file a stream reads or writes, or null when it is not a file stream.
        /// </summary>
        internal static string GetFileName(Stream stream)
        {
            FileStream file = stream as FileStream;
            return file == null ? null : file.Name;
        }

        /// <summary>
        /// The absolute form of a local path.
        /// </summary>
        internal static string GetFullPath(string path)
        {
            return Path.GetFullPath(path);
        }

        /// <summary>
        /// True for a network (UNC) path, which starts with two separators.
        /// </summary>
        internal static bool IsUncPath(string path)
        {
            return path.Length >= 2 && (path[0] == '\\' || path[0] == '/') && (path[1] == '\\' || path[1] == '/');
        }

        internal static void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Copies the chosen timestamps that the item knows onto the local file.
        /// </summary>
        internal static void SetFileTimes(string path, TransferItem item, ItemDateTimes times)
        {
            FileSystemItem source = item.Item;
            if ((times & ItemDateTimes.Creation) != 0 && source.CreationTime.HasValue)
                File.SetCreationTime(path, source.CreationTime.Value);
            if ((times & ItemDateTimes.LastAccess) != 0 && source.LastAccessTime.HasValue)
                File.SetLastAccessTime(path, source.LastAccessTime.Value);
            if ((times & ItemDateTimes.LastWrite) != 0 && source.LastWriteTime.HasValue)
                File.SetLastWriteTime(path, source.LastWriteTime.Value);
        }

        /// <summary>
        /// The error for an item that is not a directory where one is needed.
        /// </summary>
        internal static Exception CreateNotDirectoryException(string format, object[] args)
        {
            return new IOException(TextHelper.Format(format, args));
        }

        /// <summary>
        /// The error for an item that is not a file where one is needed.
        /// </summary>
        internal static Exception CreateNotFileException(string format, object[] args)
        {
            return new IOException(TextHelper.Format(format, args));
        }
    }
}
