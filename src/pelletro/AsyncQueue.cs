using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Linq;

namespace pelletro
{
    /// <summary>
    /// Awaitable queue: producers add items and one consumer awaits the next. Every access to items
    /// and the continuation slot locks items. Signal runs a waiting continuation after that lock is
    /// released, either inline or on the thread pool.
    /// </summary>
    internal class AsyncQueue<T0> : IAwaitableQueue<T0>, System.IDisposable, IAwaiter
  {
    /// <summary>
    /// Holds either one item or nothing. default(DequeueResult) is the empty state, which GetResult returns
    /// when the token's IsCancellationRequested is set.
    /// </summary>
    public struct DequeueResult
    {
      public DequeueResult(T0 item)
      {
        storedItem = item;
        hasItem = true;
      }

      public static implicit operator AsyncQueue<T0>.DequeueResult(T0 item)
      {
        return new AsyncQueue<T0>.DequeueResult(item);
      }

      [vxpoz]
      private T0 storedItem;
      [vxpoz]
      private bool hasItem;

      /// <summary>
      /// Reading Item from an empty DequeueResult throws yqulg, so check HasItem first when emptiness is
      /// possible.
      /// </summary>
      public T0 Item
      {
        get
        {
          if (HasItem)
          {
            return storedItem;
          }

          throw new yqulg();
        }
      }

      public bool IsEmpty
      {
        get
        {
          return !hasItem;
        }
      }

      public bool HasItem
      {
        get
        {
          return hasItem;
        }
      }
    }

    private const string AwaiterFailedMessage = ("Awaiter operation failed.");
    private readonly bool inlineContinuations;
    private static readonly System.Threading.WaitCallback runContinuationCallback;
    private static readonly System.Action<object> cancelCallback;
    private WorkCancellationToken cancellationToken;
    private System.Action continuation;
    private CancellationRegistration cancellationRegistration;
    private readonly System.Collections.Generic.Queue<T0> items;
    private bool disposed;
    private System.Exception pendingException;
    private static System.Threading.WaitCallback runContinuationCache;
    private static System.Action<object> cancelCache;

    /// <summary>
    /// Builds the two static delegates once per T0, so registering a continuation or a cancellation
    /// callback allocates no new delegate.
    /// </summary>
    static AsyncQueue()
    {
      if (AsyncQueue<T0>.runContinuationCache == null)
      {
        AsyncQueue<T0>.runContinuationCache = new System.Threading.WaitCallback(AsyncQueue<T0>.RunContinuation);
      }
      AsyncQueue<T0>.runContinuationCallback = AsyncQueue<T0>.runContinuationCache;
      if (AsyncQueue<T0>.cancelCache == null)
      {
        AsyncQueue<T0>.cancelCache = new System.Action<object>(AsyncQueue<T0>.OnCanceledCallback);
      }
      AsyncQueue<T0>.cancelCallback = AsyncQueue<T0>.cancelCache;
    }

    public AsyncQueue() : 
      this(false)
    {
    }

    public AsyncQueue(bool tryInlineContinuations)
    {
      inlineContinuations = tryInlineContinuations;
      items = new System.Collections.Generic.Queue<T0>();
      cancellationToken = WorkCancellationToken.None;
      continuation = null;
      disposed = false;
      pendingException = null;
    }

    public void Enqueue(T0 p0)
    {
      ThrowIfDisposed();
      Add(p0);
    }

    /// <summary>
    /// The item is added synchronously before returning. The value returned is always WorkTaskCombinators.CompletedTask.
    /// </summary>
    public WorkTask EnqueueAsync(T0 p0)
    {
      ThrowIfDisposed();
      Add(p0);

      return WorkTaskCombinators.CompletedTask;
    }

    /// <summary>
    /// p0 is stored on the queue through WithCancellation, so the token applies to the queue as a whole and
    /// not just to this call. If GetResult returns an empty result, reading Item throws yqulg and the
    /// returned task faults.
    /// </summary>
    [pieju(typeof(AsyncQueue<>.DequeueStateMachine))]
    public WorkTask<T0> DequeueAsync(WorkCancellationToken p0)
    {
      AsyncQueue<T0>.DequeueStateMachine stateMachine = default(AsyncQueue<T0>.DequeueStateMachine);
      stateMachine.owner = this;
      stateMachine.token = p0;
      stateMachine.builder = zlxum<T0>.veaiz();
      int num = -1;
      stateMachine.state = num;
      zlxum<T0> builder = stateMachine.builder;
      builder.qyoyp<AsyncQueue<T0>.DequeueStateMachine>(ref stateMachine);
      return stateMachine.builder.svpmx;
    }

    public AsyncQueue<T0> WithCancellation(WorkCancellationToken p0)
    {
      ThrowIfDisposed();
      cancellationToken = p0;

      return this;
    }

    /// <summary>
    /// Returns a copy taken under the lock, oldest item first. Later adds or dequeues do not change
    /// it.
    /// </summary>
    public T0[] ToArray()
    {
      T0[] a;
      ThrowIfDisposed();
      System.Threading.Monitor.Enter((object)(items));
      try
      {
        a = items.ToArray();
      }
      finally
      {
        System.Threading.Monitor.Exit((object)(items));
      }

      return a;
    }

    /// <summary>
    /// Repeated calls return at once. disposed is set only after ActionHelpers.Run returns, so if that
    /// call throws, the queue is not marked disposed.
    /// </summary>
    public void Dispose()
    {
      if (disposed)
      {
        return;
      }

      ActionHelpers.Run(() => DisposeRegistration());
      disposed = true;
    }

    /// <summary>
    /// Every public member except Dispose and GetAwaiter calls this first. After Dispose, those members
    /// throw ObjectDisposedException.
    /// </summary>
    protected void ThrowIfDisposed()
    {
      bool flag = disposed;
      while (true)
      {
        if (flag)
        {
          throw new System.ObjectDisposedException("AsyncProducerConsumerQueue");
        }

        break;
      }
    }

    private void Add(T0 p0)
    {
      AsyncQueue<T0>.Signal(this, p0, true);
    }

    public AsyncQueue<T0> GetAwaiter()
    {
      return this;
    }

    public bool HasItems
    {
      get
      {
        bool a;
        ThrowIfDisposed();
        System.Threading.Monitor.Enter((object)(items));
        try
        {
          a = items.Count > 0;
        }
        finally
        {
          System.Threading.Monitor.Exit((object)(items));
        }
        return a;
      }
    }

    /// <summary>
    /// The checks run in a fixed order. A stored exception wins over the token's IsCancellationRequested, and IsCancellationRequested
    /// wins over the queue. Dequeue on an empty Queue throws InvalidOperationException.
    /// </summary>
    public AsyncQueue<T0>.DequeueResult GetResult()
    {
      ThrowIfDisposed();
      try
      {
        System.Threading.Monitor.Enter((object)(items));
        try
        {
          if (pendingException != null)
          {
            throw new System.InvalidOperationException("AsyncProducerConsumerQueue Dequeued", pendingException);
          }

          if (cancellationToken.IsCancellationRequested)
          {
            return default(AsyncQueue<T0>.DequeueResult);
          }

          return DequeueItem();
        }
        finally
        {
          System.Threading.Monitor.Exit((object)(items));
        }
      }
      catch (yqulg)
      {
        throw;
      }
      catch (System.Exception)
      {
        throw;
      }
      finally
      {
        // Runs on every path, so a stored exception is reported once only. When the token's CanBeCanceled
        // is set, the registration made in OnCompleted is disposed after each resume.
        pendingException = null;
        if (cancellationToken.CanBeCanceled)
        {
          cancellationRegistration.Dispose();
        }
      }
    }

    /// <summary>
    /// If an item is already queued, p0 runs at once. Otherwise p0 goes into the single
    /// continuation slot and replaces any earlier one, so only one consumer can wait at a time.
    /// </summary>
    public void OnCompleted(System.Action p0)
    {
      ThrowIfDisposed();
      bool flag = false;
      System.Threading.Monitor.Enter((object)(items));
      try
      {
        if (items.Count > 0)
        {
          flag = true;
        }
      }
      finally
      {
        System.Threading.Monitor.Exit((object)(items));
      }

      if (flag)
      {
        p0();
        return;
      }

      System.Threading.Monitor.Enter((object)(items));
      try
      {
        continuation = p0;
        if (cancellationToken.CanBeCanceled)
        {
          cancellationRegistration = cancellationToken.Register(AsyncQueue<T0>.cancelCallback, this);
        }
      }
      catch (System.Exception b)
      {
        // The exception is kept and rethrown from GetResult, wrapped in InvalidOperationException.
        pendingException = b;
      }
      finally
      {
        System.Threading.Monitor.Exit((object)(items));
      }

      // Checks again after p0 is stored. Without this, an item added between the first check and
      // this point would leave p0 waiting while the queue is non-empty.
      AsyncQueue<T0>.Signal(this, default(T0), false);
    }

    /// <summary>
    /// When add is true, p1 is enqueued. In both cases, if a continuation is waiting and the queue
    /// is non-empty, it is removed from the slot and run after the lock is released.
    /// </summary>
    private static void Signal(AsyncQueue<T0> queue, T0 p1, bool add)
    {
      System.Action pending = null;
      bool clearContinuation = false;

      try
      {
        System.Threading.Monitor.Enter((object)(queue.items));
        try
        {
          try
          {
            // The slot is cleared only when the continuation will actually run. With add false and
            // an empty queue, it stays in place for the next add.
            clearContinuation = queue.continuation != null && (queue.items.Count > 0 || add);
            pending = queue.continuation;
            if (add)
            {
              queue.items.Enqueue(p1);
            }

            if (pending == null || queue.items.Count == 0)
            {
              return;
            }
          }
          catch (System.Exception)
          {
            clearContinuation = true;
            throw;
          }
          finally
          {
            if (clearContinuation)
            {
              queue.continuation = null;
            }
          }
        }
        finally
        {
          System.Threading.Monitor.Exit((object)(queue.items));
        }

        // With inline continuations, the producer's thread runs the consumer's continuation, so
        // Enqueue returns only after that continuation does.
        if (queue.inlineContinuations)
        {
          // pending is cleared before the call, so an exception thrown by the continuation is
          // stored but the continuation is not queued a second time.
          System.Action action = pending;
          pending = null;
          action();
        }
        else
        {
          System.Threading.ThreadPool.QueueUserWorkItem(AsyncQueue<T0>.runContinuationCallback, (object)pending);
        }
      }
      catch (System.Exception c)
      {
        queue.pendingException = c;
        if (pending != null)
        {
          System.Threading.ThreadPool.QueueUserWorkItem(AsyncQueue<T0>.runContinuationCallback, (object)pending);
        }
      }
    }

    private T0 DequeueItem()
    {
      return items.Dequeue();
    }

    /// <summary>
    /// Wakes the waiting consumer on cancellation. Unlike Signal, an inline continuation here runs
    /// while the items lock is held. Monitor is reentrant, so GetResult on the same thread can still
    /// take the lock.
    /// </summary>
    private static void OnCanceled(AsyncQueue<T0> queue)
    {
      System.Action pending = null;
      bool clearContinuation = false;

      try
      {
        System.Threading.Monitor.Enter((object)(queue.items));
        try
        {
          try
          {
            clearContinuation = queue.continuation != null;
            pending = queue.continuation;
            if (pending == null)
            {
              return;
            }

            if (queue.inlineContinuations)
            {
              System.Action action = pending;
              pending = null;
              action();
            }
            else
            {
              System.Threading.ThreadPool.QueueUserWorkItem(AsyncQueue<T0>.runContinuationCallback, (object)pending);
            }
          }
          finally
          {
            if (clearContinuation)
            {
              queue.continuation = null;
            }
          }
        }
        finally
        {
          System.Threading.Monitor.Exit((object)(queue.items));
        }
      }
      catch (System.Exception c)
      {
        queue.pendingException = c;
        if (pending != null)
        {
          System.Threading.ThreadPool.QueueUserWorkItem(AsyncQueue<T0>.runContinuationCallback, (object)pending);
        }
      }
    }

    private void DisposeRegistration()
    {
      cancellationRegistration.Dispose();
    }

    private static void RunContinuation(object state)
    {
      ((System.Action)state)();
    }

    private static void OnCanceledCallback(object state)
    {
      AsyncQueue<T0>.OnCanceled((AsyncQueue<T0>)state);
    }

    /// <summary>
    /// state is -1 before the first run, 0 while waiting on the queue and -2 once finished. The
    /// queue itself serves as the awaiter.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    private struct DequeueStateMachine : mhlsr
    {
      public int state;
      public zlxum<T0> builder;
      public AsyncQueue<T0> owner;
      public WorkCancellationToken token;
      public AsyncQueue<T0>.DequeueResult result;
      private object awaiter;
      private object box;
      void mhlsr.ayajy()
      {
        T0 item;
        try
        {
          AsyncQueue<T0> awaitable;
          if (state != 0)
          {
            owner.ThrowIfDisposed();
            awaitable = owner.WithCancellation(token).GetAwaiter();
            if (!awaitable.HasItems)
            {
              state = 0;
              awaiter = awaitable;
              builder.hzpky<AsyncQueue<T0>, AsyncQueue<T0>.DequeueStateMachine>(ref awaitable, ref this);
              return;
            }
          }
          else
          {
            awaitable = (AsyncQueue<T0>)awaiter;
            awaiter = null;
            state = -1;
          }

          result = awaitable.GetResult();
          item = result.Item;
        }
        catch (System.Exception e)
        {
          state = -2;
          builder.argip(e);
          return;
        }
        state = -2;
        builder.doncr(item);
      }

      void mhlsr.grdrb(mhlsr a)
      {
        builder.clbuz(a);
      }
    }
  }
}
