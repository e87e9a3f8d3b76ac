using System;
using System.Threading.Tasks;

namespace CETimeSync.Channels
{
    /// <summary>
    /// A channel of bytes; what it can do is given by the other channel interfaces it implements.
    /// </summary>
    internal interface IChannel : IDisposable
    {
    }

    /// <summary>
    /// A handle through which a channel is held.
    /// </summary>
    internal interface IChannelHandle
    {
    }

    internal interface IReadableChannel : IDisposable
    {
        /// <summary>
        /// Reads up to the segment's count of bytes into it and gives the number read.
        /// </summary>
        Task<int> ReadAsync(ArraySegment<byte> p0);
    }

    internal interface IWritableChannel : IDisposable
    {
        /// <summary>
        /// Writes some of the segment's bytes and gives the number written.
        /// </summary>
        Task<int> WriteAsync(ArraySegment<byte> p0);

        Task FlushAsync();
    }

    internal interface IClosableChannel
    {
        Task CloseAsync();
    }

    /// <summary>
    /// Flags for LazyChannel: CreateOnClose makes Close and Dispose create a channel never used.
    /// </summary>
    [Flags]
    internal enum LazyChannelBehavior
    {
        Default = 0,
        CreateOnClose = 1,
    }
}
