namespace pelletro
{
    /// <summary>
    /// Steps and outcomes of a transfer operation, raised through TransferOperation.RaiseStatus.
    /// </summary>
    internal enum TransferStatus
    {
        /// <summary>Traversal of the sources started.</summary>
        TraversalStarted,
        /// <summary>Traversal of the sources finished.</summary>
        TraversalFinished,
        /// <summary>Traversal of the sources failed.</summary>
        TraversalFailed,
        /// <summary>A directory is being listed.</summary>
        DirectoryListing,
        /// <summary>A directory was traversed.</summary>
        DirectoryTraversed,
        /// <summary>Listing a directory failed and it was skipped.</summary>
        DirectoryListingSkipped,
        /// <summary>Listing a directory did not succeed.</summary>
        DirectoryListingFailed,
        /// <summary>A file is being processed.</summary>
        FileProcessing,
        /// <summary>The data of a file is being transferred.</summary>
        FileDataTransferring,
        /// <summary>A file was transferred.</summary>
        FileTransferred,
        /// <summary>A file was skipped.</summary>
        FileSkipped,
        /// <summary>Processing a file failed.</summary>
        FileFailed,
        /// <summary>A directory is being processed.</summary>
        DirectoryProcessing,
        /// <summary>A target directory was created.</summary>
        DirectoryCreated,
        /// <summary>A directory was skipped.</summary>
        DirectorySkipped,
        /// <summary>Processing a directory failed.</summary>
        DirectoryFailed,
        /// <summary>A file was deleted.</summary>
        FileDeleted,
        /// <summary>A directory or link was deleted.</summary>
        DirectoryDeleted,
        /// <summary>The operation finished.</summary>
        Completed,
        /// <summary>A state that must not occur.</summary>
        Invalid,
    }
}
