using System;
using System.Runtime.CompilerServices;

namespace pelletro
{
  /// <summary>
  /// Runs operations one at a time, in the order they called in. Each acquire swaps its own release
  /// into lastRelease and waits on the release it replaced, which forms a chain.
  /// </summary>
  internal class gujxt : System.IDisposable
  {
    /// <summary>
    /// Starts as fmekz.rjuwi, so the first acquire has something to wait on.
    /// </summary>
    private WorkTask lastRelease;
    private readonly CancellationSource cancellationSource;

    /// <summary>
    /// The caller must call sdbte on the returned flkks. Until it does, the next caller stays
    /// waiting on that release's nbmcb.
    /// </summary>
    [pieju(typeof(gujxt.AcquireStateMachine))]
    private dpnks<flkks<object>> AcquireAsync()
    {
      gujxt.AcquireStateMachine stateMachine = default(gujxt.AcquireStateMachine);
      stateMachine.owner = this;
      stateMachine.builder = zlxum<flkks<object>>.veaiz();
      int num = -1;
      stateMachine.state = num;
      zlxum<flkks<object>> builder = stateMachine.builder;
      builder.qyoyp<gujxt.AcquireStateMachine>(ref stateMachine);
      return stateMachine.builder.svpmx;
    }

    /// <summary>
    /// When IsCancellationRequested is set, release.otymt is called before vrycn on the token, so the release is
    /// handled even if vrycn throws.
    /// </summary>
    private void CheckCanceled(flkks<object> release)
    {
      bool flag = cancellationSource.IsCancellationRequested;
      while (true)
      {
        if (!flag)
        {
          break;
        }

        release.otymt();
        cmpye token = cancellationSource.Token;
        while (true)
        {
          token.vrycn();
          break;
        }
        break;
      }
    }

    /// <summary>
    /// p1 receives the task after it finishes and before the lock is let go, so p1 never overlaps
    /// the next operation. A null p1 is skipped.
    /// </summary>
    [pieju(typeof(gujxt.RunStateMachine))]
    public WorkTask pfdqg(System.Func<WorkTask> p0, System.Action<WorkTask> p1 = null)
    {
      gujxt.RunStateMachine stateMachine = default(gujxt.RunStateMachine);
      stateMachine.owner = this;
      stateMachine.action = p0;
      stateMachine.completed = p1;
      stateMachine.builder = gleor.yialw();
      int num = -1;
      stateMachine.state = num;
      gleor builder = stateMachine.builder;
      builder.uktnd<gujxt.RunStateMachine>(ref stateMachine);
      return stateMachine.builder.zpkvl;
    }

    /// <summary>
    /// Works like pfdqg but yields the task's rdlze. p1 runs before that result is read.
    /// </summary>
    [pieju(typeof(gujxt.RunResultStateMachine<>))]
    public dpnks<T> pjjdw<T>(System.Func<dpnks<T>> p0, System.Action<dpnks<T>> p1 = null)
    {
      gujxt.RunResultStateMachine<T> stateMachine = default(gujxt.RunResultStateMachine<T>);
      stateMachine.owner = this;
      stateMachine.action = p0;
      stateMachine.completed = p1;
      stateMachine.builder = zlxum<T>.veaiz();
      int num = -1;
      stateMachine.state = num;
      zlxum<T> builder = stateMachine.builder;
      builder.qyoyp<gujxt.RunResultStateMachine<T>>(ref stateMachine);
      return stateMachine.builder.svpmx;
    }

    public void Dispose()
    {
      cancellationSource.Cancel();
    }

    public gujxt()
    {
      lastRelease = fmekz.rjuwi;
      cancellationSource = new CancellationSource();
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    private struct AcquireStateMachine : mhlsr
    {
      public int state;
      public zlxum<flkks<object>> builder;
      public gujxt owner;
      public flkks<object> release;
      public WorkTask previous;
      private jjukb previousAwaiter;
      private object box;
      void mhlsr.ayajy()
      {
        flkks<object> result;
        try
        {
          if (state != 0)
          {
            // Runs before the new release is swapped in. An acquire that throws here leaves the
            // chain unchanged.
            owner.cancellationSource.Token.vrycn();
            release = new flkks<object>();
            // The exchange is atomic. With concurrent callers, each one gets a distinct
            // predecessor, so no two operations wait on the same release.
            previous = System.Threading.Interlocked.Exchange<WorkTask>(ref owner.lastRelease, (WorkTask)release.nbmcb);
          }
          // Any exception from waiting on the previous release is swallowed, so one failed
          // operation does not block the ones after it.
          try
          {
            jjukb configured;
            jjukb awaiter;
            if (state != 0)
            {
              configured = vexkv.ebdzi(previous, false);
              awaiter = configured.jstnn();
              if (!awaiter.shsgo)
              {
                state = 0;
                previousAwaiter = awaiter;
                builder.hzpky<jjukb, gujxt.AcquireStateMachine>(ref awaiter, ref this);
                return;
              }
            }
            else
            {
              awaiter = previousAwaiter;
              previousAwaiter = default(jjukb);
              state = -1;
            }
            awaiter.tkhyi();
          }
          catch
          {
          }
          // The cancellation check happens only after the predecessor has finished.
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

    /// <summary>
    /// state is -1 before acquiring, 0 while waiting for the lock, 1 while waiting for the task and
    /// -2 once finished.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    private struct RunStateMachine : mhlsr
    {
      public int state;
      public gleor builder;
      public gujxt owner;
      public System.Func<WorkTask> action;
      public System.Action<WorkTask> completed;
      public flkks<object> release;
      public WorkTask task;
      private ihyld<flkks<object>> acquireAwaiter;
      private object box;
      private jjukb taskAwaiter;
      void mhlsr.ayajy()
      {
        try
        {
          bool releaseOnExit = true;
          if (state != 1)
          {
            ihyld<flkks<object>> configured;
            ihyld<flkks<object>> lockAwaiter;
            if (state != 0)
            {
              configured = vexkv.gugey<flkks<object>>(owner.AcquireAsync(), false);
              lockAwaiter = configured.sjkek();
              if (!lockAwaiter.uybis)
              {
                state = 0;
                acquireAwaiter = lockAwaiter;
                builder.daibw<ihyld<flkks<object>>, gujxt.RunStateMachine>(ref lockAwaiter, ref this);
                return;
              }
            }
            else
            {
              lockAwaiter = acquireAwaiter;
              acquireAwaiter = default(ihyld<flkks<object>>);
              state = -1;
            }

            release = lockAwaiter.qlrry();
          }

          try
          {
            jjukb configuredTask;
            jjukb runAwaiter;
            if (state != 1)
            {
              task = action.Invoke();
              configuredTask = vexkv.ebdzi(task, false);
              runAwaiter = configuredTask.jstnn();
              if (!runAwaiter.shsgo)
              {
                state = 1;
                taskAwaiter = runAwaiter;
                builder.daibw<jjukb, gujxt.RunStateMachine>(ref runAwaiter, ref this);
                // Stops the finally block from releasing while the task is still running. On
                // resume, releaseOnExit starts true again, so the lock is let go only once the
                // task has ended.
                releaseOnExit = false;
                return;
              }
            }
            else
            {
              runAwaiter = taskAwaiter;
              taskAwaiter = default(jjukb);
              state = -1;
            }
            runAwaiter.tkhyi();
            if (completed != null)
            {
              completed(task);
            }
          }
          finally
          {
            // This block also runs when action throws or the awaiter's result throws, so a failing
            // operation still lets the next one in. completed is skipped in that case.
            if (releaseOnExit)
            {
              release.sdbte(null);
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
      public int state;
      public zlxum<T> builder;
      public gujxt owner;
      public System.Func<dpnks<T>> action;
      public System.Action<dpnks<T>> completed;
      public flkks<object> release;
      public dpnks<T> task;
      private ihyld<flkks<object>> acquireAwaiter;
      private object box;
      private ihyld<T> taskAwaiter;
      void mhlsr.ayajy()
      {
        T result;
        try
        {
          bool releaseOnExit = true;
          if (state != 1)
          {
            ihyld<flkks<object>> configured;
            ihyld<flkks<object>> lockAwaiter;
            if (state != 0)
            {
              configured = vexkv.gugey<flkks<object>>(owner.AcquireAsync(), false);
              lockAwaiter = configured.sjkek();
              if (!lockAwaiter.uybis)
              {
                state = 0;
                acquireAwaiter = lockAwaiter;
                builder.hzpky<ihyld<flkks<object>>, gujxt.RunResultStateMachine<T>>(ref lockAwaiter, ref this);
                return;
              }
            }
            else
            {
              lockAwaiter = acquireAwaiter;
              acquireAwaiter = default(ihyld<flkks<object>>);
              state = -1;
            }

            release = lockAwaiter.qlrry();
          }

          try
          {
            ihyld<T> configuredTask;
            ihyld<T> runAwaiter;
            if (state != 1)
            {
              task = action.Invoke();
              configuredTask = vexkv.gugey<T>(task, false);
              runAwaiter = configuredTask.sjkek();
              if (!runAwaiter.uybis)
              {
                state = 1;
                taskAwaiter = runAwaiter;
                builder.hzpky<ihyld<T>, gujxt.RunResultStateMachine<T>>(ref runAwaiter, ref this);
                releaseOnExit = false;
                return;
              }
            }
            else
            {
              runAwaiter = taskAwaiter;
              taskAwaiter = default(ihyld<T>);
              state = -1;
            }
            // The awaiter's return value is discarded. The result is read from task.rdlze after p1
            // has run.
            runAwaiter.qlrry();
            if (completed != null)
            {
              completed(task);
            }
            result = task.rdlze;
          }
          finally
          {
            if (releaseOnExit)
            {
              release.sdbte(null);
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
        builder.doncr(result);
      }

      void mhlsr.grdrb(mhlsr a)
      {
        builder.clbuz(a);
      }
    }
  }
}
