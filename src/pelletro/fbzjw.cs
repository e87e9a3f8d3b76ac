namespace pelletro
{
    /// <summary>
    /// Bit helpers.
    /// </summary>
    internal static class fbzjw
    {
        /// <summary>
        /// The index of the highest set bit (0 to 31), or -1 for zero.
        /// </summary>
        public static int djjqb(uint value)
        {
            int index = -1;
            while (value != 0)
            {
                value >>= 1;
                index++;
            }
            return index;
        }
    }
}
