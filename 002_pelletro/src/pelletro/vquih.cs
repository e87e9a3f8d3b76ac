namespace pelletro
{
    using System;
    using Rebex.IO;

    /// <summary>
    /// A transfer problem as cuaom raises it: TransferProblemArgs, whose SelectedAction (ahtko)
    /// starts as the default answer and StringValue (zkfnf) carries the new name for a rename.
    /// </summary>
    internal sealed class vquih : TransferProblemArgs
    {
        public vquih(sxklh fileSystemItem, Exception exception, TransferAction action, TransferProblemType problemType, string localPath, LocalItem localItem, string remotePath, FileSystemItem item, pdfhk defaultAction, pdfhk availableActions, char[] directorySeparators, ChecksumAlgorithm? checksumAlgorithm, object userState)
            : base(exception, action, problemType, localPath, localItem, remotePath, item, defaultAction, availableActions, directorySeparators, checksumAlgorithm, userState)
        {
        }

        public pdfhk ahtko
        {
            get { return SelectedAction; }
        }

        public string zkfnf
        {
            get { return StringValue; }
        }
    }
}
