using System;

namespace CETimeSync.Channels
{
    /// <summary>
    /// A window on part of an array, converted to and from ArraySegment; Slice moves its start on.
    /// </summary>
    internal struct BufferSegment<T>
    {
        private readonly T[] array;
        private readonly int offset;
        private readonly int count;

        private BufferSegment(T[] array, int offset, int count)
        {
            this.array = array;
            this.offset = offset;
            this.count = count;
        }

        public int Count
        {
            get { return count; }
        }

        public bool IsEmpty
        {
            get { return count == 0; }
        }

        /// <summary>
        /// The part from start to the end; start may be at most Count.
        /// </summary>
        public BufferSegment<T> Slice(int start)
        {
            if (start < 0 || start > count)
            {
                throw new ArgumentOutOfRangeException("start");
            }

            return new BufferSegment<T>(array, offset + start, count - start);
        }

        public static explicit operator ArraySegment<T>(BufferSegment<T> segment)
        {
            return segment.array == null ? default(ArraySegment<T>) : new ArraySegment<T>(segment.array, segment.offset, segment.count);
        }

        public static explicit operator BufferSegment<T>(ArraySegment<T> segment)
        {
            return new BufferSegment<T>(segment.Array, segment.Offset, segment.Count);
        }
    }
}
