/*
 * Adds timeout, cancellation and dispose-on-timeout wrappers around channel reads and writes, plus
 * a channel whose underlying channel is created only on first use. Most extension methods reject a
 * null channel and then chain an inner ReadAsync or WriteAsync through WithTimeout and
 * WithCancellation. The OrDispose variants add a continuation that disposes the channel when the
 * chained task faulted with a TimeoutException. ReadExactlyAsync and WriteAllCoreAsync loop over
 * partial transfers until the buffer is filled or drained. LazyChannel forwards reads and writes
 * to a Lazy-created IChannel, while flush, close and dispose skip creating it unless its behavior
 * flags request creation on close.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using pelletro;


namespace CETimeSync.Channels
{
    /// <summary>
    /// Overloads differ only in whether the timeout is given as milliseconds (int) or as a
    /// TimeSpan, and in whether a CancellationToken is also applied.
    /// </summary>
    internal static class ChannelExtensions
    {
        /// <summary>
        /// Keeps reading until exactly p1.Count bytes have arrived. A zero-length segment performs
        /// no reads at all.
        /// </summary>
        public static async Task ReadExactlyAsync(this IReadableChannel p0, BufferSegment<byte> p1)
        {
            int remaining = p1.Count;
            while (remaining > 0)
            {
                // Each read targets only the unfilled tail of the buffer. For example, with Count
                // 10, a first read of 4 leaves remaining at 6, so the next slice starts at offset
                // 4.
                int read = await p0.ReadAsync((ArraySegment<byte>)p1.Slice(p1.Count - remaining)).ConfigureAwait(false);
                // A zero-byte read means the channel has ended before the buffer was full, so the
                // partial data is abandoned with an exception.
                if (read == 0)
                {
                    throw new EndOfStreamException();
                }
                remaining -= read;
            }
        }

        /// <summary>
        /// Delegates to the ArraySegment overload with no cancellation, so the null and array
        /// checks happen there.
        /// </summary>
        public static Task WriteAllAsync(this IWritableChannel p0, BufferSegment<byte> p1)
        {
            return p0.WriteAllAsync((ArraySegment<byte>)p1, CancellationToken.None);
        }

        /// <summary>
        /// The timeout wraps the whole multi-write operation, not each individual write.
        /// </summary>
        public static Task WriteAllAsync(this IWritableChannel p0, BufferSegment<byte> p1, int p2)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.WriteAllAsync(p1).WithTimeout(p2);
        }

        public static Task WriteAllAsync(this IWritableChannel p0, BufferSegment<byte> p1, TimeSpan p2)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.WriteAllAsync(p1).WithTimeout(p2);
        }

        /// <summary>
        /// Every BufferSegment-based WriteAllAsync overload eventually reaches this one, which
        /// drives the write loop in WriteAllCoreAsync.
        /// </summary>
        public static Task WriteAllAsync(this IWritableChannel p0, ArraySegment<byte> p1, CancellationToken p2)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            // A default ArraySegment has a null Array and is rejected before any write is
            // attempted.
            if (p1.Array == null)
            {
                throw new ArgumentException(StringDecryptor.Get(39148), StringDecryptor.Get(39194));
            }
            // The token is checked inside the loop between writes, and WithCancellation also
            // applies it to the overall task.
            return WriteAllCoreAsync(p0, (BufferSegment<byte>)p1, p2).WithCancellation(p2);
        }

        /// <summary>
        /// The token is passed to the inner WriteAllAsync, which already applies WithCancellation.
        /// It is then applied again outside the timeout wrapper.
        /// </summary>
        public static Task WriteAllAsync(this IWritableChannel p0, BufferSegment<byte> p1, TimeSpan p2, CancellationToken p3)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.WriteAllAsync((ArraySegment<byte>)p1, p3).WithTimeout(p2).WithCancellation(p3);
        }

        public static Task WriteAllAsync(this IWritableChannel p0, BufferSegment<byte> p1, int p2, CancellationToken p3)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.WriteAllAsync((ArraySegment<byte>)p1, p3).WithTimeout(p2).WithCancellation(p3);
        }

        /// <summary>
        /// Cancellation is applied before the timeout. The Then continuation disposes the channel
        /// only if the resulting task faulted with a TimeoutException, which makes the channel
        /// unusable after a timed-out write.
        /// </summary>
        public static Task WriteAllOrDisposeAsync(this IWritableChannel p0, ArraySegment<byte> p1, int p2, CancellationToken p3)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.WriteAllAsync(p1, p3).WithCancellation(p3).WithTimeout(p2).Then(t => DisposeOnTimeout(p0, t));
        }

        public static Task WriteAllOrDisposeAsync(this IWritableChannel p0, ArraySegment<byte> p1, TimeSpan p2, CancellationToken p3)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.WriteAllAsync(p1, p3).WithCancellation(p3).WithTimeout(p2).Then(t => DisposeOnTimeout(p0, t));
        }

        /// <summary>
        /// This variant has no cancellation. It goes through the BufferSegment overload, which ends
        /// in the token-free ArraySegment path.
        /// </summary>
        public static Task WriteAllOrDisposeAsync(this IWritableChannel p0, ArraySegment<byte> p1, TimeSpan p2)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.WriteAllAsync((BufferSegment<byte>)p1).WithTimeout(p2).Then(t => DisposeOnTimeout(p0, t));
        }

        public static Task WriteAllOrDisposeAsync(this IWritableChannel p0, ArraySegment<byte> p1, int p2)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.WriteAllAsync((BufferSegment<byte>)p1).WithTimeout(p2).Then(t => DisposeOnTimeout(p0, t));
        }

        /// <summary>
        /// Returns the inner read's byte count; a read that ends short is not an error here, unlike
        /// ReadExactlyAsync.
        /// </summary>
        public static Task<int> ReadAsync(this IReadableChannel p0, ArraySegment<byte> p1, int p2)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.ReadAsync(p1).WithTimeout<int>(p2);
        }

        public static Task<int> ReadAsync(this IReadableChannel p0, ArraySegment<byte> p1, TimeSpan p2)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.ReadAsync(p1).WithTimeout<int>(p2);
        }

        public static Task<int> ReadAsync(this IReadableChannel p0, ArraySegment<byte> p1, CancellationToken p2)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.ReadAsync(p1).WithCancellation<int>(p2);
        }

        /// <summary>
        /// Cancellation is attached first and the timeout second, so the timeout governs the
        /// already cancellable task.
        /// </summary>
        public static Task<int> ReadAsync(this IReadableChannel p0, ArraySegment<byte> p1, int p2, CancellationToken p3)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.ReadAsync(p1).WithCancellation<int>(p3).WithTimeout<int>(p2);
        }

        public static Task<int> ReadAsync(this IReadableChannel p0, ArraySegment<byte> p1, TimeSpan p2, CancellationToken p3)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.ReadAsync(p1).WithCancellation<int>(p3).WithTimeout<int>(p2);
        }

        public static Task<int> WriteAsync(this IWritableChannel p0, ArraySegment<byte> p1, int p2)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.WriteAsync(p1).WithTimeout<int>(p2);
        }

        public static Task<int> WriteAsync(this IWritableChannel p0, ArraySegment<byte> p1, TimeSpan p2)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.WriteAsync(p1).WithTimeout<int>(p2);
        }

        public static Task<int> WriteAsync(this IWritableChannel p0, ArraySegment<byte> p1, CancellationToken p2)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.WriteAsync(p1).WithCancellation<int>(p2);
        }

        public static Task<int> WriteAsync(this IWritableChannel p0, ArraySegment<byte> p1, TimeSpan p2, CancellationToken p3)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.WriteAsync(p1).WithCancellation<int>(p3).WithTimeout<int>(p2);
        }

        public static Task<int> WriteAsync(this IWritableChannel p0, ArraySegment<byte> p1, int p2, CancellationToken p3)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.WriteAsync(p1).WithCancellation<int>(p3).WithTimeout<int>(p2);
        }

        /// <summary>
        /// Same chain as the timed, cancellable ReadAsync. The continuation may dispose the channel
        /// on timeout and otherwise passes the read count through.
        /// </summary>
        public static Task<int> ReadOrDisposeAsync(this IReadableChannel p0, ArraySegment<byte> p1, int p2, CancellationToken p3)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.ReadAsync(p1).WithCancellation<int>(p3).WithTimeout<int>(p2).Then<int, int>(t => DisposeOnTimeout(p0, t));
        }

        public static Task<int> ReadOrDisposeAsync(this IReadableChannel p0, ArraySegment<byte> p1, TimeSpan p2, CancellationToken p3)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.ReadAsync(p1).WithCancellation<int>(p3).WithTimeout<int>(p2).Then<int, int>(t => DisposeOnTimeout(p0, t));
        }

        public static Task<int> ReadOrDisposeAsync(this IReadableChannel p0, ArraySegment<byte> p1, int p2)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.ReadAsync(p1).WithTimeout<int>(p2).Then<int, int>(t => DisposeOnTimeout(p0, t));
        }

        public static Task<int> ReadOrDisposeAsync(this IReadableChannel p0, ArraySegment<byte> p1, TimeSpan p2)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.ReadAsync(p1).WithTimeout<int>(p2).Then<int, int>(t => DisposeOnTimeout(p0, t));
        }

        /// <summary>
        /// Write counterpart of ReadOrDisposeAsync: it returns the number of bytes a single
        /// WriteAsync call accepted, not a guarantee that the whole segment was written.
        /// </summary>
        public static Task<int> WriteOrDisposeAsync(this IWritableChannel p0, ArraySegment<byte> p1, int p2, CancellationToken p3)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.WriteAsync(p1).WithCancellation<int>(p3).WithTimeout<int>(p2).Then<int, int>(t => DisposeOnTimeout(p0, t));
        }

        public static Task<int> WriteOrDisposeAsync(this IWritableChannel p0, ArraySegment<byte> p1, TimeSpan p2, CancellationToken p3)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.WriteAsync(p1).WithCancellation<int>(p3).WithTimeout<int>(p2).Then<int, int>(t => DisposeOnTimeout(p0, t));
        }

        public static Task<int> WriteOrDisposeAsync(this IWritableChannel p0, ArraySegment<byte> p1, TimeSpan p2)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.WriteAsync(p1).WithTimeout<int>(p2).Then<int, int>(t => DisposeOnTimeout(p0, t));
        }

        public static Task<int> WriteOrDisposeAsync(this IWritableChannel p0, ArraySegment<byte> p1, int p2)
        {
            if (p0 == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39130));
            }
            return p0.WriteAsync(p1).WithTimeout<int>(p2).Then<int, int>(t => DisposeOnTimeout(p0, t));
        }

        /// <summary>
        /// Called with the finished task. A timeout disposes the channel first, then ThrowIfFaulted
        /// surfaces any fault before Result is read, so a successful task yields its byte count.
        /// </summary>
        private static int DisposeOnTimeout(IDisposable channel, Task<int> task)
        {
            if (IsTimedOut(task))
            {
                channel.Dispose();
            }
            // Disposal happens before the rethrow so that a timed-out channel is released even
            // though the caller sees an exception.
            task.ThrowIfFaulted();
            return task.Result;
        }

        /// <summary>
        /// Non-result form used by the WriteAll variants. It only disposes and does not inspect the
        /// task any further.
        /// </summary>
        private static void DisposeOnTimeout(IDisposable channel, Task task)
        {
            if (IsTimedOut(task))
            {
                channel.Dispose();
            }
        }

        /// <summary>
        /// Cancellation or any other fault does not count as a timeout, so those outcomes leave the
        /// channel undisposed.
        /// </summary>
        private static bool IsTimedOut(Task task)
        {
            // Only the first inner exception is examined. A TimeoutException at a later index does
            // not trigger disposal.
            return task.IsFaulted && task.Exception != null && task.Exception.InnerExceptions != null && task.Exception.InnerExceptions.Count > 0 && task.Exception.InnerExceptions[0] is TimeoutException;
        }

        /// <summary>
        /// Drains the buffer through repeated WriteAsync calls, because a single write may accept
        /// fewer bytes than offered.
        /// </summary>
        private static async Task WriteAllCoreAsync(IWritableChannel channel, BufferSegment<byte> buffer, CancellationToken cancellationToken)
        {
            while (!buffer.IsEmpty)
            {
                // Cancellation is observed only between writes; a write already in progress is not
                // interrupted here.
                cancellationToken.ThrowIfCancellationRequested();
                int written = await channel.WriteAsync((ArraySegment<byte>)buffer).ConfigureAwait(false);
                // Advances past the accepted bytes. For example, 10 bytes with a first write of 6
                // leaves a 4-byte slice for the next pass.
                buffer = buffer.Slice(written);
            }
        }
    }
}

namespace CETimeSync.Channels
{
    /// <summary>
    /// Defers building the real channel until a read, write or EnsureCreated call needs it.
    /// </summary>
    internal class LazyChannel : IChannel, IWritableChannel, IReadableChannel, IChannelHandle, IDisposable, IClosableChannel
    {
        private readonly LazyChannelBehavior behavior;

        /// <summary>
        /// Built with the single-argument Lazy constructor, so creation is thread-safe and the
        /// factory runs at most once on success.
        /// </summary>
        private readonly Lazy<IChannel> lazyChannel;

        public bool IsCreated => lazyChannel.IsValueCreated;

        /// <summary>
        /// Uses LazyChannelBehavior.Default, which does not include the CreateOnClose flag.
        /// </summary>
        public LazyChannel(Func<IChannel> createChannelFunc)
            : this(createChannelFunc, LazyChannelBehavior.Default)
        {
        }

        public LazyChannel(Func<IChannel> createChannelFunc, LazyChannelBehavior behavior)
        {
            if (createChannelFunc == null)
            {
                throw new ArgumentNullException(StringDecryptor.Get(39206));
            }
            // The factory is not invoked here. Any exception it throws surfaces at the first Value
            // access.
            lazyChannel = new Lazy<IChannel>(createChannelFunc);
            this.behavior = behavior;
        }

        /// <summary>
        /// If nothing has been created and CreateOnClose is unset, disposal does nothing.
        /// </summary>
        public void Dispose()
        {
            // With CreateOnClose set, accessing Value here creates the channel just so it can be
            // disposed.
            if (lazyChannel.IsValueCreated || CreatesOnClose())
            {
                lazyChannel.Value.Dispose();
            }
        }

        /// <summary>
        /// Same creation rule as Dispose. The created channel must also implement IClosableChannel,
        /// or the cast throws InvalidCastException.
        /// </summary>
        public Task CloseAsync()
        {
            if (lazyChannel.IsValueCreated || CreatesOnClose())
            {
                // The cast happens at call time, since the Lazy only promises an IChannel.
                return ((IClosableChannel)lazyChannel.Value).CloseAsync();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Reads and writes always force creation of the underlying channel.
        /// </summary>
        public Task<int> ReadAsync(ArraySegment<byte> p0)
        {
            return ((IReadableChannel)lazyChannel.Value).ReadAsync(p0);
        }

        public Task<int> WriteAsync(ArraySegment<byte> p0)
        {
            return ((IWritableChannel)lazyChannel.Value).WriteAsync(p0);
        }

        /// <summary>
        /// Flushing a channel that was never created is a no-op, because no data could have been
        /// written to it.
        /// </summary>
        public Task FlushAsync()
        {
            if (!lazyChannel.IsValueCreated)
            {
                return Task.CompletedTask;
            }
            return ((IWritableChannel)lazyChannel.Value).FlushAsync();
        }

        /// <summary>
        /// Forces creation without any I/O, for example so factory failures surface at a chosen
        /// point.
        /// </summary>
        public void EnsureCreated() => _ = lazyChannel.Value;

        /// <summary>
        /// LazyChannelBehavior is treated as a bit-flag set, and only the CreateOnClose bit is
        /// tested.
        /// </summary>
        private bool CreatesOnClose()
        {
            return (behavior & LazyChannelBehavior.CreateOnClose) != 0;
        }
    }
}
