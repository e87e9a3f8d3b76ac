namespace pelletro
{
    using Rebex.IO;

    /// <summary>
    /// One entry of a transfer's traversal: an item, the request it belongs to and, below a
    /// followed link, the path through that link.
    /// </summary>
    internal class TraversalEntry
    {
        private TransferItem item;
        private readonly TransferSource request;
        private readonly string linkPath;

        /// <summary>Target path of the item.</summary>
        public string TargetPath;
        /// <summary>Set once the entry was prepared; its second visit ends it.</summary>
        public bool Prepared;
        /// <summary>Set for a directory whose content is not traversed.</summary>
        public bool ContentSkipped;
        /// <summary>Set for an entry left out of the transfer.</summary>
        public bool Excluded;
        /// <summary>Count of the transfer list when the entry was prepared.</summary>
        public int cidfs;

        public TraversalEntry(TransferItem item, TransferSource request, string linkPath)
        {
            this.item = item;
            this.request = request;
            this.linkPath = linkPath;
        }

        public TransferItem Item
        {
            get { return item; }
        }

        public TransferSource Source
        {
            get { return request; }
        }

        /// <summary>
        /// The path through the followed link, or null when no link lies above the item.
        /// </summary>
        public string LinkPath
        {
            get { return linkPath; }
        }

        /// <summary>
        /// The source path of the entry: the path through a link when there is one, else the
        /// item's own path.
        /// </summary>
        public string SourcePath
        {
            get { return linkPath ?? item.Path; }
        }

        /// <summary>
        /// Replaces the item, for one read again or a link's target.
        /// </summary>
        public void ReplaceItem(TransferItem newItem)
        {
            item = newItem;
        }

        public bool Matches(char[] separators, FileSetMatchMode mode)
        {
            return request.Matches(SourcePath, separators, mode);
        }

        /// <summary>
        /// Records on the request that the link of this entry is followed at its path.
        /// </summary>
        public void RecordFollowedLink(char[] separators)
        {
            request.RecordFollowedLink(item.Path, SourcePath, separators);
        }

        /// <summary>
        /// True when the link of this entry is reached again inside what it was followed to.
        /// </summary>
        public bool IsFollowedAbove(char[] separators)
        {
            return request.IsFollowedAbove(item.Path, SourcePath, separators);
        }
    }
}
