/*
 * Converts between byte arrays and ulong or uint arrays through three shared affeo<T> pools, one
 * per element type, filled by Buffer.BlockCopy. The byte-to-word methods can instead hand back a
 * view made through gvpgh, with no pool, when UseInPlaceView is set and the offset is aligned.
 * Every result is a small struct holding the array and the pool it came from. The caller owns that
 * struct and calls Release once done, so the array is cleared and goes back to the pool it was
 * taken from.
 */
namespace pelletro {
    using System;
    internal static class PooledWordArrays {
        public const int bqhkv = 7;
        public const int rnhww = 3;
        /// <summary>
        /// Public and mutable, set to false by the static constructor. While it stays false,
        /// LendUlongs and LendUints always rent and copy.
        /// </summary>
        public static bool UseInPlaceView;
        /// <summary>
        /// Shared by every caller. Each result stores the pool it came from, so Release hands its
        /// array back to that same pool.
        /// </summary>
        private static readonly affeo<ulong> ulongPool;
        private static readonly affeo<uint> uintPool;
        private static readonly affeo<byte> bytePool;
        /// <summary>
        /// Returns an empty result for null or zero-length input. A non-aligned offset or UseInPlaceView
        /// being false falls through to a pooled copy.
        /// </summary>
        public static PooledUlongArray LendUlongs(byte[] data, int offset, int count, bool copy) {
            // When this check returns true, the null, empty and view checks are all skipped and
            // the input goes straight to CopyToUlongs.
            if (!eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3324)) {
                if (data == null || count == 0) {
                    return default(PooledUlongArray);
                }
                // The in-place view is taken only when UseInPlaceView is set and the offset is a multiple
                // of 8. Such a result has no pool, so releasing it returns nothing.
                if (UseInPlaceView && (offset & 7) == 0) {
                    gvpgh view;
                    view = default(gvpgh);
                    // The whole array is put into the view; offset and count are not passed to it,
                    // so Values is whatever wehlw yields for all of data.
                    view.lnhjs = data;
                    PooledUlongArray result;
                    result = default(PooledUlongArray);
                    result.Values = view.wehlw;
                    return result;
                }
            }
            return CopyToUlongs(data, offset, count, copy);
        }
        /// <summary>
        /// Byte output has no view path, so any non-empty input is a pooled copy. Here offset and
        /// count are in ulongs, not bytes.
        /// </summary>
        public static PooledByteArray LendBytes(ulong[] values, int offset, int count, bool copy) {
            if (values == null || count == 0) {
                return default(PooledByteArray);
            }
            return CopyToBytes(values, offset, count, copy);
        }
        public static PooledByteArray LendSegmentBytes(ArrayView<ulong> segment, bool copy) {
            // Length counts ulongs, which is the unit CopyToBytes expects.
            return LendBytes(segment.Array, segment.Offset, segment.Length, copy);
        }
        /// <summary>
        /// Works like LendUlongs, with 4-byte alignment (offset &amp; 3) and its own check value.
        /// </summary>
        public static PooledUintArray LendUints(byte[] data, int offset, int count, bool copy) {
            if (!eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3328)) {
                if (data == null || count == 0) {
                    return default(PooledUintArray);
                }
                if (UseInPlaceView && (offset & 3) == 0) {
                    gvpgh view;
                    view = default(gvpgh);
                    view.lnhjs = data;
                    PooledUintArray result;
                    result = default(PooledUintArray);
                    result.Values = view.yekhi;
                    return result;
                }
            }
            return CopyToUints(data, offset, count, copy);
        }
        private static PooledUlongArray CopyToUlongs(byte[] data, int offset, int count, bool copy) {
            // count is in bytes and the shift drops any remainder: 16 bytes ask for 2 ulongs and
            // 20 bytes also ask for 2. BlockCopy below still copies all count bytes.
            int length = count >> 3;
            ulong[] buffer = ulongPool.uxpjx(length);
            // Without copy, the buffer holds whatever the pool returned.
            if (copy) {
                Buffer.BlockCopy(data, offset, buffer, 0, count);
            }
            PooledUlongArray result;
            result = default(PooledUlongArray);
            result.Values = buffer;
            result.Pool = ulongPool;
            return result;
        }
        private static PooledUintArray CopyToUints(byte[] data, int offset, int count, bool copy) {
            // For example, 12 bytes ask for 3 uints.
            int length = count >> 2;
            uint[] buffer = uintPool.uxpjx(length);
            if (copy) {
                Buffer.BlockCopy(data, offset, buffer, 0, count);
            }
            PooledUintArray result;
            result = default(PooledUintArray);
            result.Values = buffer;
            result.Pool = uintPool;
            return result;
        }
        /// <summary>
        /// The offset counts ulongs, as the count does; Buffer.BlockCopy is given it in bytes.
        /// </summary>
        private static PooledByteArray CopyToBytes(ulong[] values, int offset, int count, bool copy) {
            // For example, count 5 rents 40 bytes, and offset 2 starts the copy at byte 16 of
            // values.
            int length = count << 3;
            byte[] buffer = bytePool.uxpjx(length);
            // Without copy the rented buffer keeps whatever the pool returned. Releasing zeroes
            // arrays, so reused arrays from this pool start cleared.
            if (copy) {
                Buffer.BlockCopy(values, offset << 3, buffer, 0, length);
            }
            PooledByteArray result;
            result = default(PooledByteArray);
            result.Values = buffer;
            result.Pool = bytePool;
            return result;
        }
        static PooledWordArrays() {
            // This call runs before the pools are created and before the flag is set.
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            UseInPlaceView = false;
            ulongPool = affeo<ulong>.mrkom(1048576, 50);
            uintPool = affeo<uint>.mrkom(1048576, 50);
            bytePool = affeo<byte>.mrkom(1048576, 50);
        }
    }
    /// <summary>
    /// Default value: Values and Pool are both null, which is what empty input and view results
    /// look like apart from Values.
    /// </summary>
    internal struct PooledUlongArray : IEquatable<PooledUlongArray> {
        public ulong[] Values;
        public affeo<ulong> Pool;
        public bool IsPooled {
            get {
                return Pool != null;
            }
        }
        /// <summary>
        /// As a struct, Release nulls Values only in the copy it is called on. Other copies still
        /// point at the array, which is now back in the pool. Pool itself is not cleared.
        /// </summary>
        public void Release() {
            affeo<ulong> pool = Pool;
            if (pool != null) {
                Array.Clear(Values, 0, Values.Length);
                Pool.pqzta(Values);
                Values = null;
            }
        }
        public bool Equals(PooledUlongArray other) {
            // Compares the array by reference, not by contents, so two results holding equal data
            // in different arrays are not equal.
            return ReferenceEquals(Values, other.Values) && Equals(Pool, other.Pool);
        }
        public override bool Equals(object obj) {
            bool isNull = ReferenceEquals(null, obj);
            if (isNull) {
                return false;
            }
            return obj is PooledUlongArray && Equals((PooledUlongArray) obj);
        }
        public override int GetHashCode() {
            // Mixes the array's and the pool's reference hashes with a multiplier of 397; null
            // members count as 0.
            return (Values != null ? Values.GetHashCode() : 0) * 397 ^ (Pool != null ? Pool.GetHashCode() : 0);
        }
    }
    /// <summary>
    /// Same layout and Release rules as PooledUlongArray, for uint arrays.
    /// </summary>
    internal struct PooledUintArray : IEquatable<PooledUintArray> {
        public uint[] Values;
        public affeo<uint> Pool;
        public bool IsPooled {
            get {
                return Pool != null;
            }
        }
        public void Release() {
            affeo<uint> pool = Pool;
            if (pool != null) {
                Array.Clear(Values, 0, Values.Length);
                Pool.pqzta(Values);
                Values = null;
            }
        }
        public bool Equals(PooledUintArray other) {
            return ReferenceEquals(Values, other.Values) && Equals(Pool, other.Pool);
        }
        public override bool Equals(object obj) {
            bool isNull = ReferenceEquals(null, obj);
            if (isNull) {
                return false;
            }
            return obj is PooledUintArray && Equals((PooledUintArray) obj);
        }
        public override int GetHashCode() {
            return (Values != null ? Values.GetHashCode() : 0) * 397 ^ (Pool != null ? Pool.GetHashCode() : 0);
        }
    }
    /// <summary>
    /// Same layout and Release rules as PooledUlongArray, for byte arrays.
    /// </summary>
    internal struct PooledByteArray : IEquatable<PooledByteArray> {
        public byte[] Values;
        public affeo<byte> Pool;
        public bool IsPooled {
            get {
                return Pool != null;
            }
        }
        public void Release() {
            affeo<byte> pool = Pool;
            if (pool != null) {
                Array.Clear(Values, 0, Values.Length);
                Pool.pqzta(Values);
                Values = null;
            }
        }
        public bool Equals(PooledByteArray other) {
            return ReferenceEquals(Values, other.Values) && Equals(Pool, other.Pool);
        }
        public override bool Equals(object obj) {
            bool isNull = ReferenceEquals(null, obj);
            if (isNull) {
                return false;
            }
            return obj is PooledByteArray && Equals((PooledByteArray) obj);
        }
        public override int GetHashCode() {
            return (Values != null ? Values.GetHashCode() : 0) * 397 ^ (Pool != null ? Pool.GetHashCode() : 0);
        }
    }
}
