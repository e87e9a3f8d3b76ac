namespace pelletro
{
    using System;

    /// <summary>
    /// A fixed-size buffer of items read from a channel: kuuts reads more behind the unread ones,
    /// the peek methods look at unread items and tojtg consumes them. Reading first moves the
    /// unread items back to the start, so the whole free space can be filled.
    /// </summary>
    internal class kwvpp<T>
    {
        private readonly T[] buffer;
        private int start;
        private int count;

        public kwvpp(int capacity)
        {
            buffer = new T[capacity];
        }

        /// <summary>
        /// The size of the buffer.
        /// </summary>
        public int vtiyw
        {
            get { return buffer.Length; }
        }

        /// <summary>
        /// The number of items read in and not yet consumed.
        /// </summary>
        public int vrzkg
        {
            get { return count; }
        }

        /// <summary>
        /// Reads once through p0 into the free space and gives the number of items read.
        /// </summary>
        public WorkTask<int> kuuts(Func<ArraySegment<T>, WorkTask<int>> p0)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException("p0");
            }

            if (start > 0)
            {
                Array.Copy(buffer, start, buffer, 0, count);
                start = 0;
            }

            WorkTask<int> read = p0(new ArraySegment<T>(buffer, count, buffer.Length - count));
            return read.bucuk(finished =>
            {
                int n = WorkTaskHelpers.WaitAndUnwrapResult(finished);
                count += n;
                return n;
            });
        }

        /// <summary>
        /// The first p0 unread items, left unread.
        /// </summary>
        public ArrayView<T> fakol(int p0)
        {
            CheckUnread(p0);
            return new ArrayView<T>(buffer, start, p0);
        }

        public ArraySegment<T> imdhp(int p0)
        {
            CheckUnread(p0);
            return new ArraySegment<T>(buffer, start, p0);
        }

        /// <summary>
        /// Consumes the first p0 unread items.
        /// </summary>
        public void tojtg(int p0)
        {
            CheckUnread(p0);
            start += p0;
            count -= p0;
        }

        /// <summary>
        /// Hands all unread items to p0 and consumes as many as it returns.
        /// </summary>
        public void ayles(Func<ArraySegment<T>, int> p0)
        {
            tojtg(p0(new ArraySegment<T>(buffer, start, count)));
        }

        private void CheckUnread(int n)
        {
            if (n < 0 || n > count)
            {
                throw new ArgumentOutOfRangeException("count");
            }
        }
    }
}
