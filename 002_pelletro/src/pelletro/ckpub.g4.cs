// Stand-in for the ckpub class of G5's GKFPMEGIJNPAEGHH.cs with the members pelletro.cs calls;
// the G5 class replaces it.
namespace pelletro
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A block of native memory allocated by AllocHGlobal and freed on Dispose.
    /// </summary>
    internal class ckpub : IDisposable
    {
        private IntPtr memory;

        public ckpub(int length)
        {
            memory = Marshal.AllocHGlobal(length);
        }

        /// <summary>
        /// The address of the block.
        /// </summary>
        public IntPtr lbbqb()
        {
            return memory;
        }

        /// <summary>
        /// A block holding the string as UTF-16 with a terminating null.
        /// </summary>
        public static ckpub xbujd(string text)
        {
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text + "\0");
            ckpub block = new ckpub(bytes.Length);
            Marshal.Copy(bytes, 0, block.memory, bytes.Length);
            return block;
        }

        public void Dispose()
        {
            if (memory != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(memory);
                memory = IntPtr.Zero;
            }
        }
    }
}
