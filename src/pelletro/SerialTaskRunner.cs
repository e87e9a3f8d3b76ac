/*
 * Runs asynchronous work one item at a time, in the order callers reach the swap in AcquireAsync.
 * Each run takes a slot by putting its own release task into lastRelease and waiting for the task
 * it replaced, so calls form a chain in which each waits only on the one before it. RunAsync and
 * RunWithResultAsync acquire, invoke the delegate, await its task and call the optional callback,
 * then complete the release so the next caller starts. Dispose cancels the shared source: new
 * acquires throw at once, and acquires already waiting throw once their turn comes.
 */
using System;
using System.Runtime.CompilerServices;

namespace pelletro
{
  internal class SerialTaskRunner : System.IDisposable
  {
    /// <summary>
    /// Starts as WorkTaskCombinators.CompletedTask, so the first acquire has something to wait on.
    /// </summary>
    private WorkTask lastRelease;
    /// <summary>
    /// Canceled only by Dispose. AcquireStateMachine reads it twice: before joining the chain and
    /// again after its wait ends.
    /// </summary>
    private readonly CancellationSource cancellationSource;

    /// <summary>
    /// The caller must call SetResult on the returned WorkTaskCompletionSource. Until it does, the next caller stays
    /// waiting on that release's Task.
    /// </summary>
    [pieju(typeof(SerialTaskRunner.AcquireStateMachine))]
    private WorkTask<WorkTaskCompletionSource<object>> AcquireAsync()
    {
      SerialTaskRunner.AcquireStateMachine stateMachine = default(SerialTaskRunner.AcquireStateMachine);
      stateMachine.owner = this;
      stateMachine.builder = zlxum<WorkTaskCompletionSource<object>>.veaiz();
      int num = -1;
      stateMachine.state = num;
      zlxum<WorkTaskCompletionSource<object>> builder = stateMachine.builder;
      builder.qyoyp<SerialTaskRunner.AcquireStateMachine>(ref stateMachine);
      // The returned task completes with the release once the previous holder has finished, or
      // faults if cancellation was found.
      return stateMachine.builder.svpmx;
    }

    /// <summary>
    /// When IsCancellationRequested is set, release.SetCanceled is called before ThrowIfCancellationRequested on the token, so the release is
    /// handled even if ThrowIfCancellationRequested throws.
    /// </summary>
    private void CheckCanceled(WorkTaskCompletionSource<object> release)
    {
      bool flag = cancellationSource.IsCancellationRequested;
      while (true)
      {
        if (!flag)
        {
          break;
        }

        // Completing this release as canceled keeps the chain moving: the caller queued behind it
        // awaits this Task, and AcquireStateMachine ignores how that wait ends, so that caller
        // proceeds instead of hanging.
        release.SetCanceled();
        WorkCancellationToken token = cancellationSource.Token;
        while (true)
        {
          token.ThrowIfCancellationRequested();
          break;
        }
        break;
      }
    }

    /// <summary>
    /// The returned task finishes after p0's task and p1 have run. An exception from p0, its task
    /// or p1 faults the returned task, yet once the acquire has succeeded the slot is freed in
    /// every case.
    /// </summary>
    [pieju(typeof(SerialTaskRunner.RunStateMachine))]
    public WorkTask RunAsync(System.Func<WorkTask> p0, System.Action<WorkTask> p1 = null)
    {
      SerialTaskRunner.RunStateMachine stateMachine = default(SerialTaskRunner.RunStateMachine);
      stateMachine.owner = this;
      stateMachine.action = p0;
      stateMachine.completed = p1;
      stateMachine.builder = gleor.yialw();
      int num = -1;
      stateMachine.state = num;
      gleor builder = stateMachine.builder;
      builder.uktnd<SerialTaskRunner.RunStateMachine>(ref stateMachine);
      return stateMachine.builder.zpkvl;
    }

    /// <summary>
    /// Works like RunAsync but yields the task's Result. p1 runs before that result is read.
    /// </summary>
    [pieju(typeof(SerialTaskRunner.RunResultStateMachine<>))]
    public WorkTask<T> RunWithResultAsync<T>(System.Func<WorkTask<T>> p0, System.Action<WorkTask<T>> p1 = null)
    {
      SerialTaskRunner.RunResultStateMachine<T> stateMachine = default(SerialTaskRunner.RunResultStateMachine<T>);
      stateMachine.owner = this;
      stateMachine.action = p0;
      stateMachine.completed = p1;
      stateMachine.builder = zlxum<T>.veaiz();
      int num = -1;
      stateMachine.state = num;
      zlxum<T> builder = stateMachine.builder;
      builder.qyoyp<SerialTaskRunner.RunResultStateMachine<T>>(ref stateMachine);
      return stateMachine.builder.svpmx;
    }

    /// <summary>
    /// Only cancels. A run already holding the slot keeps running and still frees it when it ends.
    /// </summary>
    public void Dispose()
    {
      cancellationSource.Cancel();
    }

    public SerialTaskRunner()
    {
      lastRelease = WorkTaskCombinators.CompletedTask;
      cancellationSource = new CancellationSource();
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    private struct AcquireStateMachine : mhlsr
    {
      /// <summary>
      /// -1 means running, 0 means suspended on the previous release, -2 means finished.
      /// </summary>
      public int state;
      public zlxum<WorkTaskCompletionSource<object>> builder;
      public SerialTaskRunner owner;
      public WorkTaskCompletionSource<object> release;
      public WorkTask previous;
      private ConfiguredWorkTaskAwaitable previousAwaiter;
      private object box;
      void mhlsr.ayajy()
      {
        WorkTaskCompletionSource<object> result;
        try
        {
          if (state != 0)
          {
            owner.cancellationSource.Token.ThrowIfCancellationRequested();
            release = new WorkTaskCompletionSource<object>();
            // The atomic swap fixes the order. With CompletedTask in lastRelease, caller A gets
            // previous = CompletedTask and leaves rA.Task; caller B then gets previous = rA.Task
            // and waits until A's run calls rA.SetResult.
            previous = System.Threading.Interlocked.Exchange<WorkTask>(ref owner.lastRelease, (WorkTask)release.Task);
          }
          // The wait is wrapped so a fault or cancellation of the previous release is ignored;
          // only this runner's own cancellation, checked next, can stop the acquire.
          try
          {
            ConfiguredWorkTaskAwaitable configured;
            ConfiguredWorkTaskAwaitable awaiter;
            if (state != 0)
            {
              configured = WorkTaskHelpers.ConfigureAwait(previous, false);
              awaiter = configured.jstnn();
              if (!awaiter.IsCompleted)
              {
                state = 0;
                previousAwaiter = awaiter;
                builder.hzpky<ConfiguredWorkTaskAwaitable, SerialTaskRunner.AcquireStateMachine>(ref awaiter, ref this);
                return;
              }
            }
            else
            {
              awaiter = previousAwaiter;
              previousAwaiter = default(ConfiguredWorkTaskAwaitable);
              state = -1;
            }
            awaiter.GetResult();
          }
          catch
          {
          }
          // Checked after the wait because Dispose may have run while this caller was queued.
          owner.CheckCanceled(release);

          result = release;
        }
        catch (System.Exception e)
        {
          state = -2;
          builder.argip(e);
          return;
        }
        state = -2;
        builder.doncr(result);
      }

      void mhlsr.grdrb(mhlsr a)
      {
        builder.clbuz(a);
      }
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    private struct RunStateMachine : mhlsr
    {
      /// <summary>
      /// 1 means suspended on the action's task; 0 and -1 mean the same as in AcquireStateMachine,
      /// and -2 means finished.
      /// </summary>
      public int state;
      public gleor builder;
      public SerialTaskRunner owner;
      public System.Func<WorkTask> action;
      public System.Action<WorkTask> completed;
      public WorkTaskCompletionSource<object> release;
      public WorkTask task;
      private ConfiguredWorkTaskAwaitable<WorkTaskCompletionSource<object>> acquireAwaiter;
      private object box;
      private ConfiguredWorkTaskAwaitable taskAwaiter;
      void mhlsr.ayajy()
      {
        try
        {
          // Reset on each entry, so after resuming from state 1 the finally frees the slot; it is
          // cleared only on the path that suspends.
          bool releaseOnExit = true;
          if (state != 1)
          {
            ConfiguredWorkTaskAwaitable<WorkTaskCompletionSource<object>> configured;
            ConfiguredWorkTaskAwaitable<WorkTaskCompletionSource<object>> lockAwaiter;
            if (state != 0)
            {
              configured = WorkTaskHelpers.ConfigureAwait<WorkTaskCompletionSource<object>>(owner.AcquireAsync(), false);
              lockAwaiter = configured.sjkek();
              if (!lockAwaiter.IsCompleted)
              {
                state = 0;
                acquireAwaiter = lockAwaiter;
                builder.daibw<ConfiguredWorkTaskAwaitable<WorkTaskCompletionSource<object>>, SerialTaskRunner.RunStateMachine>(ref lockAwaiter, ref this);
                return;
              }
            }
            else
            {
              lockAwaiter = acquireAwaiter;
              acquireAwaiter = default(ConfiguredWorkTaskAwaitable<WorkTaskCompletionSource<object>>);
              state = -1;
            }

            // From here the inner finally owns the release, so any later failure still frees the
            // slot.
            release = lockAwaiter.GetResult();
          }

          try
          {
            ConfiguredWorkTaskAwaitable configuredTask;
            ConfiguredWorkTaskAwaitable runAwaiter;
            if (state != 1)
            {
              // If the delegate throws or returns a task that faults, the finally still calls
              // SetResult.
              task = action.Invoke();
              configuredTask = WorkTaskHelpers.ConfigureAwait(task, false);
              runAwaiter = configuredTask.jstnn();
              if (!runAwaiter.IsCompleted)
              {
                state = 1;
                taskAwaiter = runAwaiter;
                builder.daibw<ConfiguredWorkTaskAwaitable, SerialTaskRunner.RunStateMachine>(ref runAwaiter, ref this);
                // Without this, the finally would run on this return and free the slot while the
                // task is still pending, letting the next caller overlap with it.
                releaseOnExit = false;
                return;
              }
            }
            else
            {
              runAwaiter = taskAwaiter;
              taskAwaiter = default(ConfiguredWorkTaskAwaitable);
              state = -1;
            }
            // Rethrows a fault or cancellation of the task, which skips completed.
            runAwaiter.GetResult();
            if (completed != null)
            {
              // completed runs while the slot is still held, so no other run starts before it
              // returns; if it throws, the run faults but the slot is still freed.
              completed(task);
            }
          }
          finally
          {
            if (releaseOnExit)
            {
              // Completing the release unblocks the caller that swapped in after this one.
              release.SetResult(null);
            }
          }
        }
        catch (System.Exception e)
        {
          state = -2;
          builder.mfbpr(e);
          return;
        }
        state = -2;
        builder.oeppl();
      }

      void mhlsr.grdrb(mhlsr a)
      {
        builder.qtykm(a);
      }
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    private struct RunResultStateMachine<T> : mhlsr
    {
      /// <summary>
      /// States match RunStateMachine; the differences are the typed task and the result returned
      /// at the end.
      /// </summary>
      public int state;
      public zlxum<T> builder;
      public SerialTaskRunner owner;
      public System.Func<WorkTask<T>> action;
      public System.Action<WorkTask<T>> completed;
      public WorkTaskCompletionSource<object> release;
      public WorkTask<T> task;
      private ConfiguredWorkTaskAwaitable<WorkTaskCompletionSource<object>> acquireAwaiter;
      private object box;
      private ConfiguredWorkTaskAwaitable<T> taskAwaiter;
      void mhlsr.ayajy()
      {
        T result;
        try
        {
          bool releaseOnExit = true;
          if (state != 1)
          {
            ConfiguredWorkTaskAwaitable<WorkTaskCompletionSource<object>> configured;
            ConfiguredWorkTaskAwaitable<WorkTaskCompletionSource<object>> lockAwaiter;
            if (state != 0)
            {
              configured = WorkTaskHelpers.ConfigureAwait<WorkTaskCompletionSource<object>>(owner.AcquireAsync(), false);
              lockAwaiter = configured.sjkek();
              if (!lockAwaiter.IsCompleted)
              {
                state = 0;
                acquireAwaiter = lockAwaiter;
                builder.hzpky<ConfiguredWorkTaskAwaitable<WorkTaskCompletionSource<object>>, SerialTaskRunner.RunResultStateMachine<T>>(ref lockAwaiter, ref this);
                return;
              }
            }
            else
            {
              lockAwaiter = acquireAwaiter;
              acquireAwaiter = default(ConfiguredWorkTaskAwaitable<WorkTaskCompletionSource<object>>);
              state = -1;
            }

            release = lockAwaiter.GetResult();
          }

          try
          {
            ConfiguredWorkTaskAwaitable<T> configuredTask;
            ConfiguredWorkTaskAwaitable<T> runAwaiter;
            if (state != 1)
            {
              task = action.Invoke();
              configuredTask = WorkTaskHelpers.ConfigureAwait<T>(task, false);
              runAwaiter = configuredTask.sjkek();
              if (!runAwaiter.IsCompleted)
              {
                state = 1;
                taskAwaiter = runAwaiter;
                builder.hzpky<ConfiguredWorkTaskAwaitable<T>, SerialTaskRunner.RunResultStateMachine<T>>(ref runAwaiter, ref this);
                // Same reason as in RunStateMachine: the slot stays held while the task is
                // pending.
                releaseOnExit = false;
                return;
              }
            }
            else
            {
              runAwaiter = taskAwaiter;
              taskAwaiter = default(ConfiguredWorkTaskAwaitable<T>);
              state = -1;
            }
            // The awaiter's return value is discarded. The result is read from task.Result after p1
            // has run.
            runAwaiter.GetResult();
            if (completed != null)
            {
              completed(task);
            }
            // Read after completed returns; the awaiter has already finished here, so reading
            // Result does not wait.
            result = task.Result;
          }
          finally
          {
            if (releaseOnExit)
            {
              release.SetResult(null);
            }
          }
        }
        catch (System.Exception e)
        {
          state = -2;
          builder.argip(e);
          return;
        }
        state = -2;
        // The result is handed on only after the finally has freed the slot.
        builder.doncr(result);
      }

      void mhlsr.grdrb(mhlsr a)
      {
        builder.clbuz(a);
      }
    }
  }
}
