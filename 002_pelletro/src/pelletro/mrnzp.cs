namespace pelletro
{
    using Rebex.IO;

    /// <summary>
    /// The report of a running transfer operation (cuaom): TransferInfo under the names cuaom
    /// reads it by, with the counters of processed items and of the current file.
    /// </summary>
    internal sealed class mrnzp : TransferInfo
    {
        /// <summary>Bytes of the files processed so far, transferred or skipped.</summary>
        public long qrear;
        /// <summary>Files processed so far, transferred or skipped.</summary>
        public int xaoad;
        /// <summary>Files transferred or deleted so far.</summary>
        public int vfgxq;
        /// <summary>Length of the current file, -1 when there is none.</summary>
        public long sqvvm;
        /// <summary>Bytes of the current file transferred so far.</summary>
        public long pwdft;

        public mrnzp(TransferAction action, bool isForSingleOperation, bool isLocking)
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

        public mrnzp qcyyy()
        {
            return (mrnzp)Clone();
        }
    }
}
