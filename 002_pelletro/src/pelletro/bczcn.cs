namespace pelletro
{
    using Rebex.IO;

    /// <summary>
    /// One entry of a transfer's traversal: an item, the request it belongs to and, below a
    /// followed link, the path through that link.
    /// </summary>
    internal class bczcn
    {
        private sxklh item;
        private readonly zzdwt request;
        private readonly string linkPath;

        /// <summary>Target path of the item.</summary>
        public string tqude;
        /// <summary>Set once the entry was prepared; its second visit ends it.</summary>
        public bool cyvsj;
        /// <summary>Set for a directory whose content is not traversed.</summary>
        public bool bemlw;
        /// <summary>Set for an entry left out of the transfer.</summary>
        public bool wiilg;
        /// <summary>Count of the transfer list when the entry was prepared.</summary>
        public int cidfs;

        public bczcn(sxklh item, zzdwt request, string linkPath)
        {
            this.item = item;
            this.request = request;
            this.linkPath = linkPath;
        }

        public sxklh Item
        {
            get { return item; }
        }

        public zzdwt vlhjo
        {
            get { return request; }
        }

        /// <summary>
        /// The path through the followed link, or null when no link lies above the item.
        /// </summary>
        public string qnvcs
        {
            get { return linkPath; }
        }

        /// <summary>
        /// The source path of the entry: the path through a link when there is one, else the
        /// item's own path.
        /// </summary>
        public string yntht
        {
            get { return linkPath ?? item.Path; }
        }

        /// <summary>
        /// Replaces the item, for one read again or a link's target.
        /// </summary>
        public void btcvc(sxklh newItem)
        {
            item = newItem;
        }

        public bool bbpgx(char[] separators, FileSetMatchMode mode)
        {
            return request.bsyqr(yntht, separators, mode);
        }

        /// <summary>
        /// Records on the request that the link of this entry is followed at its path.
        /// </summary>
        public void cbgrg(char[] separators)
        {
            request.RecordFollowedLink(item.Path, yntht, separators);
        }

        /// <summary>
        /// True when the link of this entry is reached again inside what it was followed to.
        /// </summary>
        public bool enabq(char[] separators)
        {
            return request.IsFollowedAbove(item.Path, yntht, separators);
        }
    }
}
