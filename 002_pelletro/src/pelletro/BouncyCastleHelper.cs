namespace pelletro {
    using System;
    /// <summary>
    /// Lends pooled ulong, uint and byte arrays that hold the bytes of a caller's data, either by
    /// reinterpreting the source array in place or by copying into a rented buffer.
    /// </summary>
    internal static class wnqbp {
        public const int bqhkv = 7;
        public const int rnhww = 3;
        public static bool mvwjd;
        private static readonly affeo<ulong> ulongPool;
        private static readonly affeo<uint> uintPool;
        private static readonly affeo<byte> bytePool;
        /// <summary>
        /// Returns an empty result for null or zero-length input. A non-aligned offset or mvwjd
        /// being false falls through to a pooled copy.
        /// </summary>
        public static aqrzd djtmf(byte[] data, int offset, int count, bool copy) {
            if (!eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3324)) {
                if (data == null || count == 0) {
                    return default(aqrzd);
                }
                // The in-place view is taken only when mvwjd is set and the offset is a multiple
                // of 8. Such a result has no pool, so releasing it returns nothing.
                if (mvwjd && (offset & 7) == 0) {
                    gvpgh view;
                    view = default(gvpgh);
                    view.lnhjs = data;
                    aqrzd result;
                    result = default(aqrzd);
                    result.osytt = view.wehlw;
                    return result;
                }
            }
            // The pooled length is count >> 3, so count should be a multiple of 8. For example, 20
            // bytes rents 2 ulongs, and copying all 20 bytes into 16 bytes of space would overrun.
            return CopyToUlongs(data, offset, count, copy);
        }
        public static mfhld ycjhv(ulong[] values, int offset, int count, bool copy) {
            if (values == null || count == 0) {
                return default(mfhld);
            }
            return CopyToBytes(values, offset, count, copy);
        }
        /// <summary>
        /// Forwards a segment's array, offset and count unchanged.
        /// </summary>
        public static mfhld zmsxe(lefum<ulong> segment, bool copy) {
            return ycjhv(segment.sbzvc, segment.gttla, segment.mlnhh, copy);
        }
        public static otzpe ykzgk(byte[] data, int offset, int count, bool copy) {
            if (!eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3328)) {
                if (data == null || count == 0) {
                    return default(otzpe);
                }
                // Same rule as the ulong view, but with 4-byte alignment for uint.
                if (mvwjd && (offset & 3) == 0) {
                    gvpgh view;
                    view = default(gvpgh);
                    view.lnhjs = data;
                    otzpe result;
                    result = default(otzpe);
                    result.oocqt = view.yekhi;
                    return result;
                }
            }
            return CopyToUints(data, offset, count, copy);
        }
        private static aqrzd CopyToUlongs(byte[] data, int offset, int count, bool copy) {
            // For example, 64 bytes gives 8 ulongs. The pool may hand back a longer array, and
            // callers own it until it is released.
            int length = count >> 3;
            ulong[] buffer = ulongPool.uxpjx(length);
            if (copy) {
                Buffer.BlockCopy(data, offset, buffer, 0, count);
            }
            aqrzd result;
            result = default(aqrzd);
            result.osytt = buffer;
            result.jotiw = ulongPool;
            return result;
        }
        private static otzpe CopyToUints(byte[] data, int offset, int count, bool copy) {
            // For example, 64 bytes gives 16 uints.
            int length = count >> 2;
            uint[] buffer = uintPool.uxpjx(length);
            if (copy) {
                Buffer.BlockCopy(data, offset, buffer, 0, count);
            }
            otzpe result;
            result = default(otzpe);
            result.oocqt = buffer;
            result.zygoi = uintPool;
            return result;
        }
        /// <summary>
        /// The offset goes to Buffer.BlockCopy, which counts in bytes, so it is a byte offset into
        /// the ulong array.
        /// </summary>
        private static mfhld CopyToBytes(ulong[] values, int offset, int count, bool copy) {
            // For example, 5 ulongs need 40 bytes.
            int length = count << 3;
            byte[] buffer = bytePool.uxpjx(length);
            // Without copy the rented buffer keeps whatever the pool returned. Releasing zeroes
            // arrays, so reused arrays from this pool start cleared.
            if (copy) {
                Buffer.BlockCopy(values, offset, buffer, 0, length);
            }
            mfhld result;
            result = default(mfhld);
            result.xjcdi = buffer;
            result.xtdbm = bytePool;
            return result;
        }
        static wnqbp() {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            // The reinterpreting path stays off unless something sets this flag after type
            // initialisation.
            mvwjd = false;
            ulongPool = affeo<ulong>.mrkom(1048576, 50);
            uintPool = affeo<uint>.mrkom(1048576, 50);
            bytePool = affeo<byte>.mrkom(1048576, 50);
        }
    }
    /// <summary>
    /// Pairs a ulong array with the pool it came from. A null pool means the array is borrowed and
    /// must not be returned.
    /// </summary>
    internal struct aqrzd : IEquatable<aqrzd> {
        public ulong[] osytt;
        public affeo<ulong> jotiw;
        public bool yxpsd {
            get {
                return jotiw != null;
            }
        }
        /// <summary>
        /// Clears the array before returning it so data does not leak to the next renter, then
        /// drops the reference so a second call does nothing. Copies of this struct still hold the
        /// array, so only one copy should be released.
        /// </summary>
        public void iguud() {
            affeo<ulong> pool = jotiw;
            if (pool != null) {
                Array.Clear(osytt, 0, osytt.Length);
                jotiw.pqzta(osytt);
                osytt = null;
            }
        }
        /// <summary>
        /// Equality is by array identity and pool, not by contents.
        /// </summary>
        public bool Equals(aqrzd other) {
            return ReferenceEquals(osytt, other.osytt) && Equals(jotiw, other.jotiw);
        }
        public override bool Equals(object obj) {
            bool isNull = ReferenceEquals(null, obj);
            if (isNull) {
                return false;
            }
            return obj is aqrzd && Equals((aqrzd) obj);
        }
        public override int GetHashCode() {
            return (osytt != null ? osytt.GetHashCode() : 0) * 397 ^ (jotiw != null ? jotiw.GetHashCode() : 0);
        }
    }
    /// <summary>
    /// Same ownership rules as the ulong holder, for uint arrays.
    /// </summary>
    internal struct otzpe : IEquatable<otzpe> {
        public uint[] oocqt;
        public affeo<uint> zygoi;
        public bool ldzzc {
            get {
                return zygoi != null;
            }
        }
        public void gbktl() {
            affeo<uint> pool = zygoi;
            if (pool != null) {
                Array.Clear(oocqt, 0, oocqt.Length);
                zygoi.pqzta(oocqt);
                oocqt = null;
            }
        }
        public bool Equals(otzpe other) {
            return ReferenceEquals(oocqt, other.oocqt) && Equals(zygoi, other.zygoi);
        }
        public override bool Equals(object obj) {
            bool isNull = ReferenceEquals(null, obj);
            if (isNull) {
                return false;
            }
            return obj is otzpe && Equals((otzpe) obj);
        }
        public override int GetHashCode() {
            return (oocqt != null ? oocqt.GetHashCode() : 0) * 397 ^ (zygoi != null ? zygoi.GetHashCode() : 0);
        }
    }
    /// <summary>
    /// Same ownership rules as the ulong holder, for byte arrays.
    /// </summary>
    internal struct mfhld : IEquatable<mfhld> {
        public byte[] xjcdi;
        public affeo<byte> xtdbm;
        public bool babgd {
            get {
                return xtdbm != null;
            }
        }
        public void uoylr() {
            affeo<byte> pool = xtdbm;
            if (pool != null) {
                Array.Clear(xjcdi, 0, xjcdi.Length);
                xtdbm.pqzta(xjcdi);
                xjcdi = null;
            }
        }
        public bool Equals(mfhld other) {
            return ReferenceEquals(xjcdi, other.xjcdi) && Equals(xtdbm, other.xtdbm);
        }
        public override bool Equals(object obj) {
            bool isNull = ReferenceEquals(null, obj);
            if (isNull) {
                return false;
            }
            return obj is mfhld && Equals((mfhld) obj);
        }
        public override int GetHashCode() {
            return (xjcdi != null ? xjcdi.GetHashCode() : 0) * 397 ^ (xtdbm != null ? xtdbm.GetHashCode() : 0);
        }
    }
}
