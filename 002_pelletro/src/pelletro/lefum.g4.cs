// Stand-in for G6's lefum.cs with the members durnz.cs calls; the G6 struct replaces it.
namespace pelletro
{
    /// <summary>
    /// A slice of an array.
    /// </summary>
    internal struct lefum<T>
    {
        private readonly T[] buffer;
        private readonly int offset;
        private readonly int count;

        public lefum(T[] array, int offset, int count)
        {
            buffer = array;
            this.offset = offset;
            this.count = count;
        }

        /// <summary>The array.</summary>
        public T[] sbzvc
        {
            get { return buffer; }
        }

        /// <summary>The offset of the slice in the array.</summary>
        public int gttla
        {
            get { return offset; }
        }

        /// <summary>The number of items.</summary>
        public int ngytd
        {
            get { return count; }
        }
    }
}
