namespace pelletro
{
    using System;
    using Rebex.IO;

    /// <summary>
    /// A transfer problem as TransferOperation raises it: TransferProblemArgs, whose SelectedAction (SelectedAction)
    /// starts as the default answer and StringValue (StringValue) carries the new name for a rename.
    /// </summary>
    internal sealed class TransferOperationProblemArgs : TransferProblemArgs
    {
        public TransferOperationProblemArgs(TransferItem fileSystemItem, Exception exception, TransferAction action, TransferProblemType problemType, string localPath, LocalItem localItem, string remotePath, FileSystemItem item, pdfhk defaultAction, pdfhk availableActions, char[] directorySeparators, ChecksumAlgorithm? checksumAlgorithm, object userState)
            : base(exception, action, problemType, localPath, localItem, remotePath, item, defaultAction, availableActions, directorySeparators, checksumAlgorithm, userState)
        {
        }

        public pdfhk SelectedAction
        {
            get { return SelectedAction; }
        }

        public string StringValue
        {
            get { return StringValue; }
        }
    }
}
