namespace pelletro
{
    /// <summary>
    /// Elliptic curve public key: the curve and the coordinates of the point.
    /// </summary>
    internal class fjddw
    {
        /// <summary>
        /// The curve OID (or name).
        /// </summary>
        public string kkhsi;

        public byte[] X;

        public byte[] Y;
    }
}
