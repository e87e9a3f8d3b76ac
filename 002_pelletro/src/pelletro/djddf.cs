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
    internal class djddf<T0> : owjoh<T0>, System.IDisposable, kuojv
  {
    /// <summary>
    /// Holds either one item or nothing. default(goqbz) is the empty state, which jbmah returns
    /// when the token's expzw is set.
    /// </summary>
    public struct goqbz
    {
      public goqbz(T0 item)
      {
        storedItem = item;
        hasItem = true;
      }

      public static implicit operator djddf<T0>.goqbz(T0 item)
      {
        return new djddf<T0>.goqbz(item);
      }

      [vxpoz]
      private T0 storedItem;
      [vxpoz]
      private bool hasItem;

      /// <summary>
      /// Reading Item from an empty goqbz throws yqulg, so check fqjim first when emptiness is
      /// possible.
      /// </summary>
      public T0 Item
      {
        get
        {
          if (fqjim)
          {
            return storedItem;
          }

          throw new yqulg();
        }
      }

      public bool downv
      {
        get
        {
          return !hasItem;
        }
      }

      public bool fqjim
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
    private cmpye cancellationToken;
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
    static djddf()
    {
      if (djddf<T0>.runContinuationCache == null)
      {
        djddf<T0>.runContinuationCache = new System.Threading.WaitCallback(djddf<T0>.RunContinuation);
      }
      djddf<T0>.runContinuationCallback = djddf<T0>.runContinuationCache;
      if (djddf<T0>.cancelCache == null)
      {
        djddf<T0>.cancelCache = new System.Action<object>(djddf<T0>.OnCanceledCallback);
      }
      djddf<T0>.cancelCallback = djddf<T0>.cancelCache;
    }

    public djddf() : 
      this(false)
    {
    }

    public djddf(bool tryInlineContinuations)
    {
      inlineContinuations = tryInlineContinuations;
      items = new System.Collections.Generic.Queue<T0>();
      cancellationToken = cmpye.ngljb;
      continuation = null;
      disposed = false;
      pendingException = null;
    }

    public void wtgnx(T0 p0)
    {
      xzjyg();
      Add(p0);
    }

    /// <summary>
    /// The item is added synchronously before returning. The value returned is always fmekz.rjuwi.
    /// </summary>
    public WorkTask pgxlo(T0 p0)
    {
      xzjyg();
      Add(p0);

      return fmekz.rjuwi;
    }

    /// <summary>
    /// p0 is stored on the queue through mitqn, so the token applies to the queue as a whole and
    /// not just to this call. If jbmah returns an empty result, reading Item throws yqulg and the
    /// returned task faults.
    /// </summary>
    [pieju(typeof(djddf<>.DequeueStateMachine))]
    public dpnks<T0> okuew(cmpye p0)
    {
      djddf<T0>.DequeueStateMachine stateMachine = default(djddf<T0>.DequeueStateMachine);
      stateMachine.owner = this;
      stateMachine.token = p0;
      stateMachine.builder = zlxum<T0>.veaiz();
      int num = -1;
      stateMachine.state = num;
      zlxum<T0> builder = stateMachine.builder;
      builder.qyoyp<djddf<T0>.DequeueStateMachine>(ref stateMachine);
      return stateMachine.builder.svpmx;
    }

    public djddf<T0> mitqn(cmpye p0)
    {
      xzjyg();
      cancellationToken = p0;

      return this;
    }

    /// <summary>
    /// Returns a copy taken under the lock, oldest item first. Later adds or dequeues do not change
    /// it.
    /// </summary>
    public T0[] gplpt()
    {
      T0[] a;
      xzjyg();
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
    /// Repeated calls return at once. disposed is set only after gexho.yunfb returns, so if that
    /// call throws, the queue is not marked disposed.
    /// </summary>
    public void Dispose()
    {
      if (disposed)
      {
        return;
      }

      gexho.yunfb(() => DisposeRegistration());
      disposed = true;
    }

    /// <summary>
    /// Every public member except Dispose and luvdi calls this first. After Dispose, those members
    /// throw ObjectDisposedException.
    /// </summary>
    protected void xzjyg()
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
      djddf<T0>.Signal(this, p0, true);
    }

    public djddf<T0> luvdi()
    {
      return this;
    }

    public bool attad
    {
      get
      {
        bool a;
        xzjyg();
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
    /// The checks run in a fixed order. A stored exception wins over the token's expzw, and expzw
    /// wins over the queue. Dequeue on an empty Queue throws InvalidOperationException.
    /// </summary>
    public djddf<T0>.goqbz jbmah()
    {
      xzjyg();
      try
      {
        System.Threading.Monitor.Enter((object)(items));
        try
        {
          if (pendingException != null)
          {
            throw new System.InvalidOperationException("AsyncProducerConsumerQueue Dequeued", pendingException);
          }

          if (cancellationToken.expzw)
          {
            return default(djddf<T0>.goqbz);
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
        // Runs on every path, so a stored exception is reported once only. When the token's yzeam
        // is set, the registration made in xesyt is disposed after each resume.
        pendingException = null;
        if (cancellationToken.yzeam)
        {
          cancellationRegistration.Dispose();
        }
      }
    }

    /// <summary>
    /// If an item is already queued, p0 runs at once. Otherwise p0 goes into the single
    /// continuation slot and replaces any earlier one, so only one consumer can wait at a time.
    /// </summary>
    public void xesyt(System.Action p0)
    {
      xzjyg();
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
        if (cancellationToken.yzeam)
        {
          cancellationRegistration = cancellationToken.tlckz(djddf<T0>.cancelCallback, this);
        }
      }
      catch (System.Exception b)
      {
        // The exception is kept and rethrown from jbmah, wrapped in InvalidOperationException.
        pendingException = b;
      }
      finally
      {
        System.Threading.Monitor.Exit((object)(items));
      }

      // Checks again after p0 is stored. Without this, an item added between the first check and
      // this point would leave p0 waiting while the queue is non-empty.
      djddf<T0>.Signal(this, default(T0), false);
    }

    /// <summary>
    /// When add is true, p1 is enqueued. In both cases, if a continuation is waiting and the queue
    /// is non-empty, it is removed from the slot and run after the lock is released.
    /// </summary>
    private static void Signal(djddf<T0> queue, T0 p1, bool add)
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
        // wtgnx returns only after that continuation does.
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
          System.Threading.ThreadPool.QueueUserWorkItem(djddf<T0>.runContinuationCallback, (object)pending);
        }
      }
      catch (System.Exception c)
      {
        queue.pendingException = c;
        if (pending != null)
        {
          System.Threading.ThreadPool.QueueUserWorkItem(djddf<T0>.runContinuationCallback, (object)pending);
        }
      }
    }

    private T0 DequeueItem()
    {
      return items.Dequeue();
    }

    /// <summary>
    /// Wakes the waiting consumer on cancellation. Unlike Signal, an inline continuation here runs
    /// while the items lock is held. Monitor is reentrant, so jbmah on the same thread can still
    /// take the lock.
    /// </summary>
    private static void OnCanceled(djddf<T0> queue)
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
              System.Threading.ThreadPool.QueueUserWorkItem(djddf<T0>.runContinuationCallback, (object)pending);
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
          System.Threading.ThreadPool.QueueUserWorkItem(djddf<T0>.runContinuationCallback, (object)pending);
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
      djddf<T0>.OnCanceled((djddf<T0>)state);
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
      public djddf<T0> owner;
      public cmpye token;
      public djddf<T0>.goqbz result;
      private object awaiter;
      private object box;
      void mhlsr.ayajy()
      {
        T0 item;
        try
        {
          djddf<T0> awaitable;
          if (state != 0)
          {
            owner.xzjyg();
            awaitable = owner.mitqn(token).luvdi();
            if (!awaitable.attad)
            {
              state = 0;
              awaiter = awaitable;
              builder.hzpky<djddf<T0>, djddf<T0>.DequeueStateMachine>(ref awaitable, ref this);
              return;
            }
          }
          else
          {
            awaitable = (djddf<T0>)awaiter;
            awaiter = null;
            state = -1;
          }

          result = awaitable.jbmah();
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
