using System;
using Rebex.Security.Authentication;

namespace pelletro
{
    /// <summary>
    /// Represents the authentication data to be passed to <see cref="T:Rebex.Security.Authentication.SspiAuthentication.OpenCredentialsHandleEx(Rebex.Security.Authentication.SspiPackageType,Rebex.Security.Authentication.CredentialsUseFlags,Rebex.Security.Authentication.WindowsAuthData@,Rebex.Security.Authentication.SspiExpiryHandle@)" />.
    /// </summary>
    internal struct WindowsAuthData
    {
        /// <summary>
        /// User name to be used in authentication process.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        internal string User;

        /// <summary>
        /// Length of the user name member.
        /// </summary>
        internal int UserLength;

        /// <summary>
        /// Domain name to be used as context in authentication process (in case client is joined to the domain).
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        internal string Domain;

        /// <summary>
        /// Length of the domain member.
        /// </summary>
        internal int DomainLength;

        /// <summary>
        /// Password to be used in authentication process.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
        internal string Password;

        /// <summary>
        /// Length of the password member.
        /// </summary>
        internal int PasswordLength;

        /// <summary>
        /// Encoding mask
        /// </summary>
        internal int Flags;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Rebex.Security.Authentication.WindowsAuthData" /> structure.
        /// </summary>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="domain">The domain name.</param>
        internal WindowsAuthData(string userName, string password, string domain)
        {
            // initialize strings
            User = userName;
            // Lengths are counted in UTF-16 characters, not bytes. A null string gives a length of
            // 0.
            UserLength = (userName == null) ? 0 : userName.Length;
            Password = password;
            PasswordLength = (password == null) ? 0 : password.Length;
            Domain = domain;
            DomainLength = (domain == null) ? 0 : domain.Length;

            // set unicode encoding
            Flags = 2;
        }
    }

    /// <summary>
    /// Encapsulates the underlying memory allocated by AllocHGlobal. No data
    /// is copied anywhere.
    /// </summary>
    internal class MemoryBlock : IDisposable
    {
        /// <summary>
        /// Length of the allocated block.
        /// </summary>
        private int blockLength;

        /// <summary>
        /// Pointer to the allocated block.
        /// </summary>
        private IntPtr blockPointer;

        /// <summary>
        /// Indicates whether the allocated memory should be disposed together with the stream.
        /// </summary>
        private bool ownsMemory;

        /// <summary>
        /// Gets the size of the buffer.
        /// </summary>
        /// <value>The size of the buffer.</value>
        public int Length
        {
            get { return blockLength; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Rebex.Security.Authentication.MemoryBlock" /> class.
        /// </summary>
        /// <param name="length">The length.</param>
        public MemoryBlock(int length)
        {
            ownsMemory = true;
            blockLength = length;
            // AllocHGlobal does not zero the memory. Until they are written, the contents are
            // undefined, including the handle words that IsEmpty checks.
            blockPointer = System.Runtime.InteropServices.Marshal.AllocHGlobal(length);
        }

        /// <summary>
        /// Gets the pointer to the underlying memory.
        /// </summary>
        /// <returns>
        /// Pointer to the underlying memory.
        /// </returns>
        /// <seealso cref="!:SecHandle::dwUpper" />
        /// <seealso cref="!:SecHandle::dwLower" />
        /// <seealso cref="!:SecBufferDesc" />
        /// <remarks>
        /// <para>
        /// Pointer is returned as <c>System.IntPtr</c> because we operate with the underlying memory on the byte level,
        /// so that we do not have to specify the length of the structure to  interop marshaller (it
        /// would not work anyway).
        /// 
        /// Moreover, we cannot specify any length as it is expected by native SSPI code.
        /// </para>
        /// </remarks>
        public IntPtr GetPointer()
        {
            return blockPointer;
        }

        /// <summary>
        /// Writes one byte at array specified by <paramref name="index" />.
        /// </summary>
        /// <param name="index">The index in the underlying array.</param>
        /// <param name="value">The byte to be written.</param>
        public void WriteByte(int index, byte value)
        {
            System.Runtime.InteropServices.Marshal.WriteByte(blockPointer, index, value);
        }

        /// <summary>
        /// Reads the byte from the array specified by <paramref name="index" />.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The byte at specified index.</returns>
        public byte ReadByte(int index)
        {
            return System.Runtime.InteropServices.Marshal.ReadByte(blockPointer, index);
        }

        /// <summary>
        /// Writes the <see cref="T:System.Int64" /> value to buffer at position specified by <paramref name="index" />.
        /// </summary>
        /// <param name="pBuffer">The p buffer.</param>
        /// <param name="index">The index.</param>
        /// <param name="value">The value.</param>
        internal static void WriteInt64(IntPtr pBuffer, int index, long value)
        {
            System.Runtime.InteropServices.Marshal.WriteInt64(pBuffer, index, value);
        }

        /// <summary>
        /// Reads the <see cref="T:System.Int64" /> value from buffer at position specified by <paramref name="index" />.
        /// </summary>
        /// <param name="pBuffer">The p buffer.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        internal static long ReadInt64(IntPtr pBuffer, int index)
        {
            return System.Runtime.InteropServices.Marshal.ReadInt64(pBuffer, index);
        }

        /// <summary>
        /// Writes the <see cref="T:System.Int64" /> value to buffer at position specified by <paramref name="index" />.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="value">The value.</param>
        public void WriteInt64(int index, long value)
        {
            System.Runtime.InteropServices.Marshal.WriteInt64(blockPointer, index, value);
        }

        /// <summary>
        /// Reads the <see cref="T:System.Int64" /> value from buffer at position specified by <paramref name="index" />.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public long ReadInt64(int index)
        {
            return System.Runtime.InteropServices.Marshal.ReadInt64(blockPointer, index);
        }

        /// <summary>
        /// Writes the <see cref="T:System.Int32" /> value to buffer at position specified by <paramref name="index" />.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="value">The value.</param>
        public void WriteInt32(int index, int value)
        {
            System.Runtime.InteropServices.Marshal.WriteInt32(blockPointer, index, value);
        }

        /// <summary>
        /// Reads the <see cref="T:System.Int32" /> value from buffer at position specified by <paramref name="index" />.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public int ReadInt32(int index)
        {
            return System.Runtime.InteropServices.Marshal.ReadInt32(blockPointer, index);
        }

        /// <summary>
        /// Writes the <see cref="T:System.Int16" /> value to buffer at position specified by <paramref name="index" />.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="value">The value.</param>
        public void WriteInt16(int index, short value)
        {
            System.Runtime.InteropServices.Marshal.WriteInt16(blockPointer, index, value);
        }

        /// <summary>
        /// Reads the <see cref="T:System.Int16" /> value from buffer at position specified by <paramref name="index" />.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public short ReadInt16(int index)
        {
            return System.Runtime.InteropServices.Marshal.ReadInt16(blockPointer, index);
        }

        /// <summary>
        /// Writes the <see cref="T:System.IntPtr" /> value to buffer at position specified by <paramref name="index" />.
        /// </summary>
        /// <param name="pBuffer">The p buffer.</param>
        /// <param name="index">The index.</param>
        /// <param name="ptr">The value.</param>
        internal static void WriteIntPtr(IntPtr pBuffer, int index, IntPtr ptr)
        {
            // Pointer width follows the process bitness. Writing 8 bytes in a 32-bit process would
            // overwrite the next field.
            if (IntPtr.Size == 8)
            {
                WriteInt64(pBuffer, index, ptr.ToInt64());
            }
            else
            {
                System.Runtime.InteropServices.Marshal.WriteInt32(pBuffer, index, ptr.ToInt32());
            }
        }

        /// <summary>
        /// Reads the <see cref="T:System.IntPtr" /> value from buffer at position specified by <paramref name="index" />.
        /// </summary>
        /// <param name="pBuffer">The p buffer.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        internal static IntPtr ReadIntPtr(IntPtr pBuffer, int index)
        {
            if (IntPtr.Size == 8)
            {
                return new IntPtr(ReadInt64(pBuffer, index));
            }
            // In a 32-bit process only 4 bytes are read, so the pointer is widened from Int32.
            return new IntPtr(System.Runtime.InteropServices.Marshal.ReadInt32(pBuffer, index));
        }

        /// <summary>
        /// Writes the <see cref="T:System.IntPtr" /> value to buffer at position specified by <paramref name="index" />.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="ptr">The value.</param>
        public void WriteIntPtr(int index, IntPtr ptr)
        {
            WriteIntPtr(blockPointer, index, ptr);
        }

        /// <summary>
        /// Reads the <see cref="T:System.IntPtr" /> value from buffer at position specified by <paramref name="index" />.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public IntPtr ReadIntPtr(int index)
        {
            return ReadIntPtr(blockPointer, index);
        }

        /// <summary>
        /// Reads the array value from buffer at position specified by <paramref name="index" />.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        internal byte[] ReadCountedBytes(int index)
        {
            // The layout read here is a 4-byte count at index, followed by a pointer at index +
            // IntPtr.Size. On a 64-bit process the pointer sits at index + 8, leaving 4 bytes of
            // padding after the count.
            int count = System.Runtime.InteropServices.Marshal.ReadInt32(blockPointer, index);
            byte[] result = new byte[count];

            // When the count is zero the pointer is never read, and an empty array is returned.
            if (count > 0)
            {
                IntPtr ptr = ReadIntPtr(index + IntPtr.Size);
                // put it to array
                System.Runtime.InteropServices.Marshal.Copy(ptr, result, 0, count);
            }
            return result;
        }

        /// <summary>
        /// Returns <c>System.String</c> from the pointer; the pointer must 
        /// point to NULL-terminated string.
        /// </summary>
        /// <param name="ptr">The PTR.</param>
        /// <returns></returns>
        public static string ReadNullTerminatedString(IntPtr ptr)
        {
            // This scans byte by byte until it finds a zero byte. If the memory has no terminator,
            // reading runs past the end of the data. A zero byte at ptr gives an empty string.
            int length = 0;
            while (true)
            {
                byte b = System.Runtime.InteropServices.Marshal.ReadByte(ptr, length);
                if (b == 0)
                    break;
                length++;
            }
            return ReadString(ptr, length);
        }

        /// <summary>
        /// Returns <c>System.String</c> from the provided <paramref name="ptr" /> pointer of size <paramref name="size" />.
        /// </summary>
        /// <param name="ptr">String pointer.</param>
        /// <param name="size">Size of array.</param>
        public static string ReadString(IntPtr ptr, int size)
        {
            byte[] chars = new byte[size];
            System.Runtime.InteropServices.Marshal.Copy(ptr, chars, 0, size);
            // The bytes are decoded with the system ANSI code page (Encoding.Default), not UTF-16.
            // This suits single-byte text only.
            string result = System.Text.Encoding.Default.GetString(chars, 0, size);
            return result;
        }

        /// <summary>
        /// Writes the byte array to buffer at index specified by <paramref name="offset" /> parameter-
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <param name="bytesOffset">The bytes offset.</param>
        /// <param name="count">The count.</param>
        /// <param name="offset">The offset.</param>
        internal void WriteBytes(byte[] bytes, int bytesOffset, int count, int offset)
        {
            // The address is computed through Int64 so the offset can be added in a 32-bit process
            // as well as a 64-bit one.
            IntPtr ptr = new IntPtr(blockPointer.ToInt64() + offset);
            System.Runtime.InteropServices.Marshal.Copy(bytes, bytesOffset, ptr, count);
        }

        /// <summary>
        /// Reads the from offset.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="count">The count.</param>
        /// <param name="result">The result.</param>
        /// <param name="offset">The offset.</param>
        internal void ReadBytes(int index, int count, byte[] result, int offset)
        {
            IntPtr ptr = new IntPtr(blockPointer.ToInt64() + index);
            System.Runtime.InteropServices.Marshal.Copy(ptr, result, offset, count);
        }

        /// <summary>
        /// Creates MemoryBlock from byte array.
        /// </summary>
        /// <param name="buffer">The bytes.</param>
        /// <returns>Newly created memory block.</returns>
        public static MemoryBlock FromBytes(byte[] buffer)
        {
            MemoryBlock block = new MemoryBlock(buffer.Length);
            block.WriteBytes(buffer, 0, buffer.Length, 0);
            return block;
        }

        /// <summary>
        /// Creates MemoryBlock from string. String is encoded in UNICODE encoding and terminating NULLs are appended.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <returns>Memory block with UNICODE-encoded string.</returns>
        public static MemoryBlock FromString(string str)
        {
            byte[] strBytes = System.Text.Encoding.Unicode.GetBytes(str);
            // Two extra bytes hold a UTF-16 null terminator. For example, "ab" encodes to 4 bytes,
            // the block is 6 bytes, and the zero short is written at offset 4.
            MemoryBlock block = new MemoryBlock(strBytes.Length + 2);
            block.WriteBytes(strBytes, 0, strBytes.Length, 0);
            block.WriteInt16(strBytes.Length, 0);
            return block;
        }

        /// <summary>
        /// Converts whole memory block to the byte array.
        /// </summary>
        /// <returns>The byte array content of the memory block.</returns>
        public byte[] ToArray()
        {
            byte[] result = new byte[blockLength];
            System.Runtime.InteropServices.Marshal.Copy(blockPointer, result, 0, blockLength);
            return result;
        }

        /// <summary>
        /// Returns the byte array with the specified <paramref name="index" /> and <paramref name="count" /> parameters.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="count">The count.</param>
        /// <returns>Block subset.</returns>
        public byte[] ToArray(int index, int count)
        {
            // check the parameters
            if (index < 0 || index >= blockLength)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            // The end of the requested range must not pass the block length. For example, with blockLength
            // = 10, index 6 and count 4 is allowed, but count 5 throws.
            if (index + count > blockLength)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            byte[] result = new byte[count];
            ReadBytes(index, count, result, 0);
            return result;
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="T:Rebex.Security.Authentication.MemoryBlock" /> is reclaimed by garbage collection.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed because the memory and any native handle have already
            // been released.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// When overriden in the derived class, the memory block is closed and memory freed.
        /// </summary>
        /// <param name="disposing">
        /// If set to <c>true</c> memory block is going to be disposed.
        /// Returned memory buffers are not disposed.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The memory is freed only once: blockPointer is zeroed afterwards, so a later Dispose or the
            // finalizer does nothing. ownsMemory is always true in this class, so the block always owns
            // its memory.
            if (blockPointer != IntPtr.Zero)
            {
                if (ownsMemory)
                {
                    // free memory block
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(blockPointer);
                }
            }

            blockPointer = IntPtr.Zero;
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="T:Rebex.Security.Authentication.MemoryBlock" /> is reclaimed by garbage collection.
        /// </summary>
        ~MemoryBlock()
        {
            // The finalizer path also runs the derived overrides, so native handles are released
            // even if Dispose is never called.
            Dispose(false);
        }
    }

    /// <summary>
    /// Basic abstract class for CredentialHandle and SecurityContextHandle.
    /// </summary>
    internal abstract partial class SspiHandle : MemoryBlock
    {
        /// <summary>
        /// Determines whether handle is empty.
        /// </summary>
        /// <returns>
        /// <see langword="true" /> if handle is empty; otherwise, <see langword="false" />.
        /// </returns>
        public bool IsEmpty
        {
            get
            {
                // The handle is treated as two pointer-sized words: 8 bytes each on a 64-bit
                // process and 4 bytes each on a 32-bit one. It counts as empty only when both
                // words are zero.
                IntPtr v1 = ReadIntPtr(0);
                IntPtr v2 = ReadIntPtr(IntPtr.Size);
                return v1 == IntPtr.Zero && v2 == IntPtr.Zero;
            }
        }

        /// <summary>
        /// Clears the memory.
        /// </summary>
        public void Clear()
        {
            WriteIntPtr(0, IntPtr.Zero);
            WriteIntPtr(IntPtr.Size, IntPtr.Zero);
        }
    }

    /// <summary>
    /// Memory block used for encapsulation of CredHandle structure.
    /// </summary>
    internal class CredentialsHandle : SspiHandle
    {
        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="T:Rebex.Security.Authentication.MemoryBlock" /> is reclaimed by garbage collection.
        /// </summary>
        /// <param name="disposing">
        /// If set to <c>true</c> memory block is going to be disposed.
        /// Returned memory buffers are not disposed.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The native handle is released only while the block is still allocated and its two
            // pointer-sized words are not both zero. After a release, Clear zeroes the words, so a
            // second Dispose skips the native call.
            if (GetPointer() != IntPtr.Zero && !IsEmpty)
            {
                SspiAuthentication.FreeCredentialsHandle(GetPointer());
                Clear();
            }

            // The base call frees the unmanaged block itself. It must come after the native
            // release, because that release reads the handle from this memory.
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Memory block used for encapsulation of CtxtHandle structure.
    /// </summary>
    internal class SecurityContextHandle : SspiHandle
    {
        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="T:Rebex.Security.Authentication.MemoryBlock" /> is reclaimed by garbage collection.
        /// </summary>
        /// <param name="disposing">
        /// If set to <c>true</c> memory block is going to be disposed.
        /// Returned memory buffers are not disposed.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The same guard as the credentials handle applies: the security context is deleted at
            // most once, and a handle that is still all zero is never passed to native code.
            if (GetPointer() != IntPtr.Zero && !IsEmpty)
            {
                SspiAuthentication.DeleteSecurityContext(GetPointer());
                Clear();
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Used to transfer the memory segment byte source and its length.
    /// </summary>
    internal struct SecurityBuffer
    {
        /// <summary>
        /// Buffer type.
        /// </summary>
        private int bufferType;

        /// <summary>
        /// Length of the buffer.
        /// </summary>
        private int bufferLength;

        /// <summary>
        /// Pointer to the buffer.
        /// </summary>
        private IntPtr bufferPointer;

        /// <summary>
        /// Initializes a new instance of the <see cref="noxrg"/> structure.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="count">The count.</param>
        public SecurityBuffer(IntPtr buffer, int count)
        {
            // The buffer type is always 0 here. Only the length and the pointer vary.
            bufferType = 0;
            bufferLength = count;
            bufferPointer = buffer;
        }
    }

    /// <summary>
    /// Basic interface for classes inheriting from <c>ContextAttribute</c> - attributes of SSPI functions, such as AcceptSecurityContext etc.
    /// </summary>
    internal class ContextAttributeList
    {
        /// <summary>
        /// Buffer which keeps the attribute data on the unmanaged heap.
        /// </summary>
        private readonly MemoryBlock attributeBuffer;

        /// <summary>
        /// List of allocated memory blocks.
        /// </summary>
        private readonly MemoryBlock[] allocatedBlocks;

        /// <summary>
        /// Internal size of one record in the attributeBuffer.
        /// </summary>
        private int recordSize;

        /// <summary>
        /// Creates an empty attribute list.
        /// </summary>
        private ContextAttributeList()
        {
            // A null attributeBuffer makes GetPointer return IntPtr.Zero, so native calls receive a null attribute
            // pointer for an empty list.
            attributeBuffer = null;
            allocatedBlocks = new MemoryBlock[0];
        }

        public static ContextAttributeList Empty
        {
            get
            {
                return new ContextAttributeList();
            }
        }

        /// <summary>
        /// Returns the IntPtr pointer to the internal buffer.
        /// </summary>
        public IntPtr GetPointer()
        {
            if (attributeBuffer == null)
            {
                return IntPtr.Zero;
            }
            else
            {
                return attributeBuffer.GetPointer();
            }
        }

        /// <summary>
        /// Sets the attribute at <paramref name="offset"/> to the data in <paramref name="bytes"/>,
        /// with attribute number <paramref name="attribute"/>.
        /// </summary>
        /// <param name="offset">The block index.</param>
        /// <param name="attribute">The attribute.</param>
        /// <param name="bytes">The byte data.</param>
        public void SetAttribute(int offset, int attribute, byte[] bytes)
        {
            // The bounds come from allocatedBlocks. The instance made by Empty has an empty allocatedBlocks, so any offset
            // throws here on it.
            if (offset < 0 || offset >= allocatedBlocks.Length)
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            int length;
            IntPtr arrBuffer;
            if (bytes != null)
            {
                length = bytes.Length;
                MemoryBlock block = MemoryBlock.FromBytes(bytes);
                // The block is kept in allocatedBlocks so that the memory its pointer refers to stays
                // allocated after this method returns. Replacing an existing entry drops the old
                // block without disposing it.
                allocatedBlocks[offset] = block;
                arrBuffer = block.GetPointer();
            }
            else
            {
                length = 0;
                allocatedBlocks[offset] = null;
                arrBuffer = IntPtr.Zero;
            }
            // Each record is recordSize bytes wide: length (int) at +0, attribute number (int) at +4,
            // data pointer at +8. The first recordSize bytes of attributeBuffer come before record 0, so record n
            // starts at recordSize*(n+1). With recordSize = 16, record 2 starts at 48.
            int structOffset = recordSize + (recordSize * offset);
            attributeBuffer.WriteInt32(structOffset, length);
            attributeBuffer.WriteInt32(structOffset + 4, attribute);
            attributeBuffer.WriteIntPtr((structOffset + 8), arrBuffer);
        }

        /// <summary>
        /// Gets the byte array with value in buffer.
        /// </summary>
        /// <param name="offset">The buffer index.</param>
        public byte[] GetAttribute(int offset)
        {
            if (offset < 0 || offset >= allocatedBlocks.Length)
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            // The same layout is used as in SetAttribute: a header of recordSize bytes, then records of recordSize
            // bytes each, holding the length at +0 and the pointer at +8.
            int structOffset = recordSize + (recordSize * offset);
            int size = attributeBuffer.ReadInt32(structOffset);
            IntPtr ptr = attributeBuffer.ReadIntPtr(structOffset + 8);
            // A null pointer means no data was set for this record, so the method returns null
            // instead of an empty array.
            if (ptr == IntPtr.Zero)
            {
                return null;
            }

            byte[] v = new byte[size];
            System.Runtime.InteropServices.Marshal.Copy(ptr, v, 0, size);

            // These calls keep attributeBuffer and the blocks in allocatedBlocks reachable until the copy is done. Without
            // them a finalizer could free the unmanaged memory while Marshal.Copy is still reading
            // from ptr.
            GC.KeepAlive(allocatedBlocks);
            GC.KeepAlive(attributeBuffer);
            return v;
        }
    }
}

namespace Rebex.Security.Authentication
{
    /// <summary>
    /// The exception that is thrown when SSPI function call fails.
    /// </summary>
    public class SspiException : System.Runtime.InteropServices.ExternalException
    {
        /// <summary>
        /// errorCode is accepted but not passed to the base class, so ErrorCode does not carry the
        /// native status.
        /// </summary>
        internal SspiException(string message, int errorCode)
            : base(message)
        {
        }
    }
}
