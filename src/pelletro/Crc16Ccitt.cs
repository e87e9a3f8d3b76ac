namespace pelletro
{
    /// <summary>
    ///     CRC16.CCITT/CRC-CCITT/X-25/CRC-16-CCITT。
    /// </summary>
    /// <remarks>
    ///     多项式：0x1021；初始值：0x0000；连续补码：0x0000（小端排序）。原始检查值：0x31C3。
    /// </remarks>
    internal class Crc16Ccitt
    {
        private static ushort [] table;
        private ushort _value;

        /// <summary>
        ///     初始化 Crc16Ccitt 类的新实例。
        /// </summary>
        public Crc16Ccitt ()
        {
            Reset();
        }

        /// <summary>
        ///     获取或设置 CRC 的当前值。
        /// </summary>
        public ushort Value
        {
            get
            {
                return _value;
            }

            set
            {
                _value = value;
            }
        }

        /// <summary>
        ///     将 CRC 的当前值重置为初始值。
        /// </summary>
        public void Reset ()
        {
            // Resets to 0x0000. Value can seed a different starting value.
            _value = 0x0000;
        }

        /// <summary>
        ///     进行单步的 CRC 运算。
        /// </summary>
        /// <param name="b">字节。</param>
        public void Update (byte b)
        {
            // The high byte of _value XOR b is always 0 to 255, which indexes the 256-entry table.
            // The ushort cast drops the bits shifted past 16.
            _value = (ushort) ((_value << 8) ^ table [(_value >> 8) ^ b]);
        }

        /// <summary>
        ///     计算字节数组的 CRC。
        /// </summary>
        /// <param name="bytes">字节数组。</param>
        /// <param name="start">起始索引。</param>
        /// <param name="count">字节数。</param>
        public void UpdateRange (byte [] bytes, int start, int count)
        {
            // start and count are not checked. Running past the array end throws after the earlier
            // bytes are already folded into _value.
            for (int i = 0; i < count; i++)
            {
                Update(bytes [start + i]);
            }
        }

        /// <summary>
        ///     Initializes the CRC table.
        /// </summary>
        static Crc16Ccitt ()
        {
            // Each entry runs i, placed in the high byte, through 8 MSB-first steps with 0x1021.
            // For example, i = 1 starts at 0x0100 and reaches 0x8000 after 7 shifts; the 8th step
            // gives 0x1021.
            ushort [] crcTable = new ushort [256];
            ushort rem;
            int i, j;
            for (i = 0; i < 256; i++)
            {
                rem = (ushort) (i << 8);
                for (j = 0; j < 8; j++)
                {
                    if ((rem & 0x8000) != 0)
                    {
                        rem = (ushort) ((rem << 1) ^ 0x1021);
                    }
                    else
                    {
                        rem = (ushort) (rem << 1);
                    }
                }

                crcTable [i] = rem;
            }

            table = crcTable;
        }
    }
}
