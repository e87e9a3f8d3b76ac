namespace pelletro
{
    using System;
    using Rebex.IO;

    /// <summary>
    /// The public progress state of each transfer status (TransferStatus) that raises an event.
    /// </summary>
    internal static class TransferStatusMapping
    {
        internal static TraversingState ToTraversingState(TransferStatus status)
        {
            switch (status)
            {
                case TransferStatus.TraversalStarted: return TraversingState.HierarchyRetrieving;
                case TransferStatus.TraversalFinished: return TraversingState.HierarchyRetrieved;
                case TransferStatus.DirectoryListing: return TraversingState.DirectoryRetrieving;
                case TransferStatus.DirectoryTraversed: return TraversingState.DirectoryRetrieved;
                default: throw new InvalidOperationException("Unexpected transfer state.");
            }
        }

        internal static DeleteProgressState ToDeleteProgressState(TransferStatus status)
        {
            switch (status)
            {
                case TransferStatus.FileProcessing: return DeleteProgressState.FileDeleting;
                case TransferStatus.DirectoryProcessing: return DeleteProgressState.DirectoryProcessing;
                case TransferStatus.FileDeleted: return DeleteProgressState.FileDeleted;
                case TransferStatus.DirectoryDeleted: return DeleteProgressState.DirectoryDeleted;
                case TransferStatus.Completed: return DeleteProgressState.Completed;
                default: throw new InvalidOperationException("Unexpected transfer state.");
            }
        }

        internal static TransferProgressState ToTransferProgressState(TransferStatus status)
        {
            switch (status)
            {
                case TransferStatus.FileProcessing: return TransferProgressState.FileTransferring;
                case TransferStatus.FileTransferred: return TransferProgressState.FileTransferred;
                case TransferStatus.DirectoryProcessing: return TransferProgressState.DirectoryProcessing;
                case TransferStatus.Completed: return TransferProgressState.Completed;
                default: throw new InvalidOperationException("Unexpected transfer state.");
            }
        }
    }
}
