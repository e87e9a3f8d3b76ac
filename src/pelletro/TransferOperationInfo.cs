namespace pelletro
{
    using Rebex.IO;

    /// <summary>
    /// The report of a running transfer operation (TransferOperation): TransferInfo under the names TransferOperation
    /// reads it by, with the counters of processed items and of the current file.
    /// </summary>
    internal sealed class TransferOperationInfo : TransferInfo
    {
        /// <summary>Bytes of the files processed so far, transferred or skipped.</summary>
        public long ProcessedBytes;
        /// <summary>Files processed so far, transferred or skipped.</summary>
        public int ProcessedFiles;
        /// <summary>Files transferred or deleted so far.</summary>
        public int CompletedFiles;
        /// <summary>Length of the current file, -1 when there is none.</summary>
        public long CurrentFileLength;
        /// <summary>Bytes of the current file transferred so far.</summary>
        public long CurrentFileBytesTransferred;

        public TransferOperationInfo(TransferAction action, bool isForSingleOperation, bool isLocking)
            : base(action, isForSingleOperation, isLocking)
        {
        }

        public TransferAction wblmk
        {
            get { return Action; }
        }

        public string dnfha
        {
            get { return RemotePath; }
            set { RemotePath = value; }
        }

        public string xpiwr
        {
            get { return LocalPath; }
            set { LocalPath = value; }
        }

        public string xxsmh
        {
            get { return TargetPath; }
        }

        public long eryxi
        {
            get { return BytesTotal; }
            set { BytesTotal = value; }
        }

        public int nmwly
        {
            get { return FilesTotal; }
            set { FilesTotal = value; }
        }

        public object ppwxe
        {
            get { return UserState; }
            set { UserState = value; }
        }

        public bool ipucq
        {
            get { return IsUploading; }
        }

        public bool adecy
        {
            get { return IsDownloading; }
        }

        public bool ijbjr
        {
            get { return IsDeleting; }
        }

        public bool hthec
        {
            get { return IsListing; }
        }

        public void njygs(FileSystemItem item, string remotePath, string localPath)
        {
            SetItem(item, remotePath, localPath);
        }

        public TransferOperationInfo qcyyy()
        {
            return (TransferOperationInfo)Clone();
        }
    }
}
