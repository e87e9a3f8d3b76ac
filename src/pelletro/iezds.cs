/*
 * Exception raised by the key checks in vfbll, with two factories that put the product name
 * between fixed message parts.
 */
namespace pelletro {
    using System;
    internal class iezds : Exception {
        public iezds(string message) : base(message) {
        }
        /// <summary>
        /// vfbll uses this when no valid key is found or a key is disabled, and yfqkt when a key's
        /// validity period has ended.
        /// </summary>
        public static iezds uwgsm(string product) {
            return new iezds(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(124618) + product + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(124666));
        }
        internal static iezds yfqkt(string product) {
            return new iezds(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(124886) + product + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(124924));
        }
    }
}
