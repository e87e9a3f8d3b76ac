using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CETimeSync.Channels;
using pelletro;
using SymeVo.Phoenix.Core.Options;
using Xunit;

namespace CETimeSync.Tests
{
    /// <summary>
    /// The task library the other parts run on: queue, runner, async lock, timers, cache,
    /// cancellation, WorkTask, channel extensions and the Option/Either helpers.
    /// </summary>
    public class TaskTests
    {
        private static void Finish(WorkTask task)
        {
            Assert.True(((IAsyncResult)task).AsyncWaitHandle.WaitOne(5000));
        }

        [Fact]
        public void QueueKeepsOrderAndHonoursCancellation()
        {
            var queue = new AsyncQueue<int>();
            queue.Enqueue(1);
            queue.EnqueueAsync(2);
            queue.Enqueue(3);
            Assert.Equal(new[] { 1, 2, 3 }, queue.ToArray());
            Assert.Equal(new[] { 1, 2, 3 }, new[] { queue.DequeueAsync(WorkCancellationToken.None).Result, queue.DequeueAsync(WorkCancellationToken.None).Result, queue.DequeueAsync(WorkCancellationToken.None).Result });

            var waiting = queue.DequeueAsync(WorkCancellationToken.None);
            Assert.False(waiting.IsCompleted);
            queue.Enqueue(4);
            Assert.Equal(4, waiting.Result);

            var source = new CancellationSource();
            var canceled = queue.DequeueAsync(source.Token);
            source.Cancel();
            Finish(canceled);
            Assert.True(canceled.IsCanceled);
        }

        [Fact]
        public void RunnerRunsOneAtATimeInCallOrderAndCancelsAfterDispose()
        {
            var runner = new SerialTaskRunner();
            var log = new List<string>();
            Func<int, Func<WorkTask>> operation = i => () =>
            {
                var task = new WorkTask(() =>
                {
                    lock (log) log.Add("start" + i);
                    Thread.Sleep(i == 0 ? 100 : 10);
                    lock (log) log.Add("end" + i);
                });
                task.Start();
                return task;
            };
            var tasks = Enumerable.Range(0, 3).Select(i => runner.RunAsync(operation(i))).ToArray();
            Assert.Equal(7, runner.RunWithResultAsync(() => WorkTaskCombinators.FromResult(7)).Result);
            foreach (var task in tasks)
                Finish(task);
            Assert.Equal(new[] { "start0", "end0", "start1", "end1", "start2", "end2" }, log);

            runner.Dispose();
            var after = runner.RunAsync(operation(9));
            Finish(after);
            Assert.True(after.IsCanceled);
        }

        [Fact]
        public void AsyncLockLetsOneInAndFailsACanceledWait()
        {
            var asyncLock = new AsyncLock();
            var first = asyncLock.LockAsync();
            Assert.True(first.IsCompleted);
            var second = asyncLock.LockAsync();
            var source = new CancellationSource();
            var third = asyncLock.LockAsync(source.Token);
            Assert.False(second.IsCompleted);

            source.Cancel();
            Finish(third);
            Assert.IsType<AsyncWaitFailedException>(third.Error.InnerException);
            Assert.False(second.IsCompleted);

            first.Result.Dispose();
            Finish(second);
            second.Result.Dispose();
            Assert.True(asyncLock.LockAsync().IsCompleted);
        }

        [Fact]
        public void TimerSchedulerFiresDueEntryButNotADisposedOne()
        {
            var fired = new ManualResetEvent(false);
            bool disposedRan = false;
            IDisposable disposed = TimerScheduler.Schedule(state => disposedRan = true, null, 200);
            TimerScheduler.Schedule(state => ((ManualResetEvent)state).Set(), fired, 300);
            disposed.Dispose();
            Assert.True(fired.WaitOne(5000));
            Thread.Sleep(50);
            Assert.False(disposedRan);
        }

        [Fact]
        public void SlotCacheForgetsAnEntryAfterItsTimeout()
        {
            var cache = new SlotTimeCache<string, string>(100);
            cache.Add("k", "v");
            Assert.Equal("v", cache.Get("k"));
            Thread.Sleep(250);
            Assert.False(cache.TryGetValue("k", out _));
            Assert.Null(cache.Get("k"));
        }

        [Fact]
        public void CancellationSourceRunsCallbacksOnceAndLateOnesAtOnce()
        {
            var source = new CancellationSource();
            int calls = 0;
            source.Register(() => calls++);
            source.Register(() => calls += 100).Dispose();
            source.Cancel();
            source.Cancel();
            Assert.Equal(1, calls);
            source.Register(() => calls++);
            Assert.Equal(2, calls);

            var first = new CancellationSource();
            var linked = CancellationSource.CreateLinked(first.Token, new CancellationSource().Token);
            first.Cancel();
            Assert.True(linked.IsCancellationRequested);

            var failing = new CancellationSource();
            failing.Register(() => { throw new InvalidOperationException(); });
            failing.Register(() => { throw new ArgumentException(); });
            Assert.Equal(2, Assert.Throws<wcanu>(() => failing.Cancel()).InnerExceptions.Count);
        }

        [Fact]
        public void WorkTaskFaultReachesWaitAndContinuation()
        {
            var task = new WorkTask(() => { throw new InvalidOperationException("x"); });
            WorkTask seen = null;
            var continuation = task.ContinueWith(finished => seen = finished);
            task.Start();
            Assert.IsType<InvalidOperationException>(Assert.Throws<wcanu>(() => task.Wait(5000)).InnerException);
            Assert.True(continuation.Wait(5000));
            Assert.Same(task, seen);
            Assert.Throws<InvalidOperationException>(() => task.Start());

            var gate = new ManualResetEvent(false);
            var slow = new WorkTask(() => gate.WaitOne());
            var quick = new WorkTask(() => { });
            slow.Start();
            quick.Start();
            Assert.Equal(1, WorkTask.WaitAny(new[] { slow, quick }, 5000));
            gate.Set();
            Assert.True(WorkTask.WaitAll(new[] { slow, quick }, 5000));
        }

        private sealed class FakeChannel : IReadableChannel, IWritableChannel
        {
            public readonly List<byte> Written = new List<byte>();
            public bool Hang;
            public bool Ended;
            public bool Disposed;
            private byte next;

            public Task<int> ReadAsync(ArraySegment<byte> segment)
            {
                if (Hang)
                    return new TaskCompletionSource<int>().Task;
                if (Ended)
                    return Task.FromResult(0);
                int n = Math.Min(3, segment.Count);
                for (int i = 0; i < n; i++)
                    segment.Array[segment.Offset + i] = next++;
                return Task.FromResult(n);
            }

            public Task<int> WriteAsync(ArraySegment<byte> segment)
            {
                int n = Math.Min(4, segment.Count);
                Written.AddRange(segment.Array.Skip(segment.Offset).Take(n));
                return Task.FromResult(n);
            }

            public Task FlushAsync()
            {
                return Task.CompletedTask;
            }

            public void Dispose()
            {
                Disposed = true;
            }
        }

        [Fact]
        public async Task ChannelExtensionsFillWholeBuffersAndDisposeOnlyOnTimeout()
        {
            var channel = new FakeChannel();
            var buffer = new byte[12];
            await channel.ReadExactlyAsync((BufferSegment<byte>)new ArraySegment<byte>(buffer, 1, 10));
            Assert.Equal(new byte[] { 0, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0 }, buffer);
            await channel.WriteAllAsync(new ArraySegment<byte>(buffer, 2, 9), CancellationToken.None);
            Assert.Equal(buffer.Skip(2).Take(9), channel.Written);

            // A channel that ends before the buffer is full fails the read.
            channel.Ended = true;
            Task ended = Task.Run(() => channel.ReadExactlyAsync((BufferSegment<byte>)new ArraySegment<byte>(buffer)));
            Assert.Same(ended, await Task.WhenAny(ended, Task.Delay(5000)));
            await Assert.ThrowsAsync<System.IO.EndOfStreamException>(() => ended);
            channel.Ended = false;

            channel.Hang = true;
            var cancellation = new CancellationTokenSource();
            var canceled = channel.ReadOrDisposeAsync(new ArraySegment<byte>(buffer), 5000, cancellation.Token);
            cancellation.Cancel();
            Assert.IsAssignableFrom<OperationCanceledException>((await Record.ExceptionAsync(() => canceled)).GetBaseException());
            Assert.False(channel.Disposed);
            await Assert.ThrowsAsync<TimeoutException>(() => channel.ReadOrDisposeAsync(new ArraySegment<byte>(buffer), 100));
            Assert.True(channel.Disposed);
        }

        [Fact]
        public void OptionAndEitherStopAtTheMissingOrLeftValue()
        {
            var values = new Dictionary<string, string> { { "a", "1" }, { "n", null } };
            Assert.True(values.opt("n").IsEmpty);
            Assert.Equal("Some 12", (from x in values.opt("a") from y in Option.Create("2") select x + y).ToString());
            Assert.Equal("<None>", (from x in values.opt("missing") from y in Option.Create("2") select x + y).ToString());
            Assert.Equal("z", values.opt("missing").Select(x => x + "!").ValueOrDefault("z"));

            Either<string, int> right = 2, left = "bad";
            bool called = false;
            Assert.Equal(3, right.Bind(v => (Either<string, int>)(v + 1)).Right);
            Assert.Equal("bad", left.Bind(v => { called = true; return (Either<string, int>)v; }).Left);
            Assert.False(called);
            Assert.Equal("Either Right - 6", right.Map(s => s.Length, v => (v * 3).ToString()).ToString());
        }
    }
}
