using System;

namespace pelletro
{
    /// <summary>
    ///     二进制收发器，用于在按流方式组织的数据和格式化的二进制数据之间进行转换。
    /// </summary>
    internal class BinaryTransceiver
    {
        private readonly fbcvb channel;
        private kwvpp<byte> _buffer;

        /// <summary>
        ///     初始化 BinaryTransceiver 类的新实例。
        /// </summary>
        /// <param name="buffer">用于数据存储的可重置缓冲流。</param>
        /// <param name="channel">CETimeSync 通道。</param>
        public BinaryTransceiver (kwvpp<byte> buffer, fbcvb channel)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }

            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            Buffer = buffer;
            this.channel = channel;
        }

        /// <summary>
        ///     获取用于数据存储的可重置缓冲流。
        /// </summary>
        public kwvpp<byte> Buffer
        {
            get
            {
                return _buffer;
            }

            private set
            {
                _buffer = value;
            }
        }

        /// <summary>
        ///     按需等待缓冲区有足够的字节数。
        /// </summary>
        /// <param name="byteCount">需要的字节数。</param>
        /// <returns>任务。</returns>
        public async WorkTask WaitForBytesAsync (int byteCount)
        {
            // Rejects a count above Buffer.vtiyw before any waiting starts. Counts at or below it
            // go on to the loop.
            if (byteCount > Buffer.vtiyw)
            {
                throw new ArgumentOutOfRangeException("byteCount", "必须在零和 CETimeSync 缓冲区大小之间。");
            }

            // Loops because a single kuuts pass is not relied on to bring vrzkg up to byteCount.
            // The await repeats until enough bytes are counted.
            while (Buffer.vrzkg < byteCount)
            {
                await WorkTaskHelpers.ConfigureAwait(Buffer.kuuts(((tmpuy) channel).bgsld), false);
            }
        }

        /// <summary>
        ///     按需等待读取缓冲流中的一个字节，否则抛出异常。
        /// </summary>
        /// <param name="value">用于判断的值。</param>
        /// <param name="failedMessage">判断失败后，用于异常中的消息。</param>
        /// <returns>预期的字节。</returns>
        public byte ExpectByte (byte value, string failedMessage = null)
        {
            // tojtg(1) runs only after the check passes. On a mismatch the exception leaves the
            // byte unconsumed in Buffer.
            var dataSegment = Buffer.fakol(1);
            byte value_unread = dataSegment [0];
            if (value != value_unread)
            {
                // X2 always prints two uppercase hex digits, so an expected 10 reads "0x0A".
                throw new npikp(failedMessage ?? "数据格式错误，预期为 0x" + value.ToString("X2") + "，实际是 0x" + value_unread.ToString("X2") + "。");
            }

            Buffer.tojtg(1);
            return value;
        }

        /// <summary>
        ///     按需等待读取缓冲流中的一个字节，否则抛出异常。
        /// </summary>
        /// <param name="match">用于判断的谓词函数。</param>
        /// <param name="failedMessage">判断失败后，用于异常中的消息。</param>
        /// <returns>读取的字节。</returns>
        public byte ExpectByteMatching (Predicate<byte> match, string failedMessage = null)
        {
            // Same order as ExpectByte: the predicate sees the byte first, and it is consumed only if
            // the predicate returns true.
            var dataSegment = Buffer.fakol(1);
            byte value_unread = dataSegment [0];
            if (!match(value_unread))
            {
                throw new npikp(failedMessage ?? "未满足判断。");
            }

            Buffer.tojtg(1);
            return value_unread;
        }

        /// <summary>
        ///     按需等待读取缓冲流中的指定字节数，并提供转换函数，最后丢弃。
        /// </summary>
        /// <typeparam name="T">转换函数的返回值类型。</typeparam>
        /// <param name="byteCount">要读取的字节数。</param>
        /// <param name="converter">转换函数。</param>
        /// <returns>任务对象，可通过相关方法取得转换函数返回的值。</returns>
        public WorkTask<T> ReadAndConvertAsync<T> (int byteCount, Func<ArrayView<byte>, T> converter)
        {
            // ReadAndConvert is passed to ctzah as the continuation of WaitForBytesAsync(byteCount), the wait for
            // byteCount bytes.
            return WaitForBytesAsync(byteCount).ContinueWith<T>(completed => ReadAndConvert(byteCount, converter));
        }

        /// <summary>
        ///     非异步地读取缓冲流中的指定字节数，并提供转换函数，最后丢弃。
        /// </summary>
        /// <typeparam name="T">转换函数的返回值类型。</typeparam>
        /// <param name="byteCount">要读取的字节数。</param>
        /// <param name="converter">转换函数。</param>
        /// <returns>转换函数返回的值。</returns>
        public T ReadAndConvert<T> (int byteCount, Func<ArrayView<byte>, T> converter)
        {
            // value stays default(T) if ayles never runs the callback.
            T value = default(T);
            Buffer.ayles(unreadSegment =>
            {
                value = converter((ArrayView<byte>) unreadSegment);
                // The callback reports byteCount whatever converter looked at, so the count stays
                // tied to the caller's argument.
                return byteCount;
            });
            return value;
        }

        /// <summary>
        ///     按需等待读取缓冲流中的指定字节数，并复制到新创建的数组中。
        /// </summary>
        /// <param name="byteCount">要读取的字节数。</param>
        /// <returns>任务对象，可通过相关方法取得新创建的数组。</returns>
        public WorkTask<byte[]> ReadBytesAsync (int byteCount)
        {
            return WaitForBytesAsync(byteCount).ContinueWith<byte[]>(completed => ReadBytes(byteCount));
        }

        /// <summary>
        ///     非异步地读取缓冲流中的指定字节数，并复制到新创建的数组。
        /// </summary>
        /// <param name="byteCount">要读取的字节数。</param>
        /// <returns>包含读取数据的字节数组。</returns>
        public byte[] ReadBytes (int byteCount)
        {
            // The bytes are copied into a fresh array before tojtg, so the result shares no
            // storage with Buffer.
            var dataSegment = Buffer.imdhp(byteCount);
            var bytes = new byte[byteCount];
            Array.Copy(dataSegment.Array, dataSegment.Offset, bytes, 0, byteCount);
            Buffer.tojtg(byteCount);
            return bytes;
        }

        /// <summary>
        ///     非异步地读取缓冲流中的字节，并解释为指定类型的枚举值。
        /// </summary>
        /// <typeparam name="T">要解释的枚举类型。</typeparam>
        /// <returns>解释后的枚举值。</returns>
        public T ReadEnum<T> ()
        {
            // Only byte-backed enums are read. For a T that is not an enum, Enum.GetUnderlyingType
            // throws ArgumentException instead.
            var type = Enum.GetUnderlyingType(typeof(T));
            if (type == typeof(byte))
            {
                var dataSegment = Buffer.fakol(1);
                // Enum.ToObject does not check for a named member, so any byte 0 to 255 converts.
                var value = (T) Enum.ToObject(typeof(T), dataSegment [0]);
                Buffer.tojtg(1);
                return value;
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        ///     按需等待读取缓冲流中的字节，并解释为指定类型的枚举值。
        /// </summary>
        /// <typeparam name="T">要解释的枚举类型。</typeparam>
        /// <returns>任务对象，可通过相关方法取得解释后的枚举值。</returns>
        public WorkTask<T> ReadEnumAsync<T> ()
        {
            // The type check runs before any waiting, so an unsupported T throws at the call
            // rather than inside the returned task.
            var type = Enum.GetUnderlyingType(typeof(T));
            if (type == typeof(byte))
            {
                return WaitForBytesAsync(1).ContinueWith<T>(completed => ReadEnum<T>());
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        ///     按需等待读取缓冲流中的字节，并解释为 ushort 类型的值。
        /// </summary>
        /// <returns>任务对象，可通过相关方法取得解释后的 ushort 类型的值。</returns>
        public WorkTask<ushort> ReadUInt16Async ()
        {
            return WaitForBytesAsync(2).ContinueWith<ushort>(completed => ReadUInt16());
        }

        /// <summary>
        ///     非异步地读取缓冲流中的字节，并解释为 ushort 类型的值。
        /// </summary>
        /// <returns>非异步读取得到的值。</returns>
        public ushort ReadUInt16 ()
        {
            var dataSegment = Buffer.imdhp(2);
            // Both bytes from dataSegment.Offset are decoded before tojtg(2) consumes them.
            var value = ByteArrayHelper.ReadUInt16BigEndian(dataSegment.Array, dataSegment.Offset);
            Buffer.tojtg(2);
            return value;
        }

        /// <summary>
        ///     按需等待读取缓冲流中的字节，并解释为 byte 类型的值。
        /// </summary>
        /// <returns>任务对象，可通过相关方法取得解释后的 byte 类型的值。</returns>
        public WorkTask<byte> ReadByteAsync ()
        {
            return WaitForBytesAsync(1).ContinueWith<byte>(completed => ReadByte());
        }

        /// <summary>
        ///     非异步地读取缓冲流中的字节，并解释为 byte 类型的值。
        /// </summary>
        /// <returns>非异步读取得到的值。</returns>
        public byte ReadByte ()
        {
            // Same peek-then-consume order as ExpectByte, with no value check.
            var dataSegment = Buffer.fakol(1);
            var value = dataSegment [0];
            Buffer.tojtg(1);
            return value;
        }
    }
}
