namespace pelletro
{
    using System;
    using Rebex.IO;

    /// <summary>
    /// An item as a transfer operation sees it: the file system item under the name and path
    /// the operation found it by.
    /// </summary>
    internal class TransferItem
    {
        private readonly FileSystemItem item;
        private readonly string name;
        private readonly string path;

        /// <summary>
        /// The link this item was reached through, once a link was resolved to it.
        /// </summary>
        public FileSystemItem LinkItem;

        /// <summary>
        /// Set when the item was listed without its details, so it is read again before a listing
        /// ends.
        /// </summary>
        public bool NeedsDetails;

        public TransferItem(FileSystemItem item)
            : this(item, item.Name, item.Path)
        {
        }

        public TransferItem(FileSystemItem item, string name, string path)
        {
            this.item = item;
            this.name = name;
            this.path = path;
        }

        /// <summary>
        /// A directory item standing for the root path, which is never looked up.
        /// </summary>
        public static TransferItem CreateRoot(string path)
        {
            return new TransferItem(FileDescriptor.CreateFolder(path, string.Empty));
        }

        public FileSystemItem Item
        {
            get { return item; }
        }

        public string Name
        {
            get { return name; }
        }

        public string Path
        {
            get { return path; }
        }

        public bool IsFile
        {
            get { return item.IsFile; }
        }

        public bool IsDirectory
        {
            get { return item.IsDirectory; }
        }

        public bool IsLink
        {
            get { return item.IsLink; }
        }

        public long Length
        {
            get { return item.Length; }
        }

        public DateTime? LastWriteTime
        {
            get { return item.LastWriteTime; }
        }
    }
}
