/*
 * Builds, starts and combines lightweight tasks, completing most of them through a
 * LightTaskCompletionSource whose task is returned at once and finished later by a callback or a
 * continuation. The static constructor first caches shared finished tasks and capture-free
 * delegates, then sets IsDisabled and calls Initialize. WhenAll and WhenAny attach one
 * continuation per unfinished task, and those continuations share a counter updated with
 * Interlocked, so that just one of them completes the combined task. Delay hands the completion
 * source to a scheduler or timer and to a cancellation token, and whichever fires finishes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using pelletro;

namespace LightTasks
{
	internal static class LightTaskFactory
	{
		/// <summary>
		/// These are the values IsEnabled compares s_state against.
		/// </summary>
		public const int StateInactive = 0;
		public const int StateActive = 1;

		private static int s_state;
		private static int s_currentId;
		/// <summary>
		/// The static constructor creates these finished tasks once. CompletedTask, ZeroTask,
		/// TrueTask and FalseTask hand them out, so every caller of one property shares one
		/// instance.
		/// </summary>
		private static readonly LightTask s_completedTask;
		private static readonly LightTask<int> s_zeroTask;
		private static readonly LightTask<bool> s_trueTask;
		private static readonly LightTask<bool> s_falseTask;
		/// <summary>
		/// These delegates capture no variables and are built once. Delay(int, token) passes the
		/// completion source or disposable to them as state, so it needs no new closure per call.
		/// The cancel and elapsed callbacks can both target one source and use the Try forms, since
		/// the timer and the token can both fire for one delay.
		/// </summary>
		private static readonly Action<object> s_cancelCallback;
		private static readonly Action<LightTask, object> s_disposeCallback;
		private static readonly TimerCallback s_elapsedCallback;
		private static bool s_isDisabled;

		static LightTaskFactory()
		{
			s_state = StateInactive;
			s_currentId = 0;
			// FromResult reads no static field, so it can run here while the cached tasks are
			// still being assigned.
			s_completedTask = FromResult<object>(null);
			s_zeroTask = FromResult<int>(0);
			s_trueTask = FromResult<bool>(true);
			s_falseTask = FromResult<bool>(false);
			s_cancelCallback = state => ((LightTaskCompletionSource<object>)state).TrySetCanceled();
			s_disposeCallback = (task, state) => ((IDisposable)state).Dispose();
			s_elapsedCallback = state => ((LightTaskCompletionSource<object>)state).TrySetResult(null);
			// This is set before Initialize runs; while it is true, IsEnabled reports false
			// whatever s_state holds.
			IsDisabled = true;
			Initialize();
		}

		public static bool IsDisabled
		{
			get { return s_isDisabled; }
			set { s_isDisabled = value; }
		}

		public static LightTask Run(Action action)
		{
			LightTask task = new LightTask(action);
			task.Start();
			return task;
		}

		public static LightTask Run(Action<object> action, object state)
		{
			LightTask task = new LightTask(action, state);
			task.Start();
			return task;
		}

		public static LightTask<TResult> Run<TResult>(Func<TResult> function)
		{
			LightTask<TResult> task = new LightTask<TResult>(function);
			task.Start();
			return task;
		}

		public static LightTask<TResult> Run<TResult>(Func<object, TResult> function, object state)
		{
			LightTask<TResult> task = new LightTask<TResult>(function, state);
			task.Start();
			return task;
		}

		public static LightTask FromException(Exception exception)
		{
			return FromException<object>(exception);
		}

		public static LightTask<TResult> FromException<TResult>(Exception exception)
		{
			LightTaskCompletionSource<TResult> completion = new LightTaskCompletionSource<TResult>();
			completion.SetException(exception);
			return completion.Task;
		}

		public static LightTask<TResult> FromResult<TResult>(TResult result)
		{
			LightTaskCompletionSource<TResult> completion = new LightTaskCompletionSource<TResult>();
			completion.SetResult(result);
			return completion.Task;
		}

		public static LightTask CompletedTask
		{
			get { return s_completedTask; }
		}

		public static bool IsEnabled
		{
			get
			{
				// CompareExchange with -1 as both value and comparand never changes s_state but
				// reads it atomically; with IsDisabled false and s_state 1, this returns true.
				return !IsDisabled && Interlocked.CompareExchange(ref s_state, -1, -1) == StateActive;
			}
		}

		public static int CurrentId
		{
			get { return s_currentId; }
		}

		public static LightTask<int> ZeroTask
		{
			get { return s_zeroTask; }
		}

		public static LightTask<bool> TrueTask
		{
			get { return s_trueTask; }
		}

		public static LightTask<bool> FalseTask
		{
			get { return s_falseTask; }
		}

		public static LightTask Completed
		{
			get { return CompletedTask; }
		}

		/// <summary>
		/// A delay of 0 finishes the task before it is returned, and a positive delay finishes it
		/// when DelayedAction fires. A delay of -1 returns a task that nothing here finishes, and
		/// any other negative value, such as -5, throws.
		/// </summary>
		public static LightTask Delay(int millisecondsDelay)
		{
			LightTaskCompletionSource<object> completion = new LightTaskCompletionSource<object>();
			if (millisecondsDelay == 0)
			{
				completion.SetResult(null);
			}
			else if (millisecondsDelay > 0)
			{
				// A failure reported by the scheduler faults the task instead of completing it.
				DelayedAction.Schedule(
					() => completion.SetResult(null),
					ex => completion.SetException(ex),
					millisecondsDelay);
			}
			else if (millisecondsDelay != -1)
			{
				throw ExceptionHelper.CreateArgumentOutOfRange("millisecondsDelay", millisecondsDelay, "The delay must be -1 or a non-negative number of milliseconds.");
			}
			return completion.Task;
		}

		public static LightTask Delay(int millisecondsDelay, LightCancellationToken cancellationToken)
		{
			// A zero delay returns the shared finished task without looking at the token.
			if (millisecondsDelay == 0)
				return CompletedTask;

			LightTaskCompletionSource<object> completion = new LightTaskCompletionSource<object>();
			// With -1, cancellation of the token is the only way the returned task finishes; with
			// a positive delay, the timer or the token finishes it.
			CancellationRegistration registration = cancellationToken.Register(s_cancelCallback, completion);
			if (millisecondsDelay > 0)
			{
				IDisposable timer = TimerScheduler.Schedule(s_elapsedCallback, completion, millisecondsDelay);
				// The timer and the token registration are disposed once the task finishes,
				// whether it elapsed or was canceled.
				LightTaskExtensions.ContinueWith(completion.Task, s_disposeCallback, timer);
				LightTaskExtensions.ContinueWith(completion.Task, s_disposeCallback, registration);
				return completion.Task;
			}
			if (millisecondsDelay != -1)
			{
				throw ExceptionHelper.CreateArgumentOutOfRange("millisecondsDelay", millisecondsDelay, "The delay must be -1 or a non-negative number of milliseconds.");
			}
			return completion.Task;
		}

		/// <summary>
		/// The WhenAll overloads reject a null sequence and defer to WhenAllCore. The non-generic
		/// ones use object, so their result array holds only nulls.
		/// </summary>
		public static LightTask WhenAll(IEnumerable<LightTask> tasks)
		{
			if (tasks == null)
				throw new ArgumentNullException("tasks");
			return WhenAllCore<object>(tasks);
		}

		public static LightTask<TResult[]> WhenAll<TResult>(IEnumerable<LightTask<TResult>> tasks)
		{
			if (tasks == null)
				throw new ArgumentNullException("tasks");
			// Cast<LightTask> is lazy, so the caller's sequence is still read only once, inside
			// WhenAllCore.
			return WhenAllCore<TResult>(tasks.Cast<LightTask>());
		}

		public static LightTask WhenAll(params LightTask[] tasks)
		{
			if (tasks == null)
				throw new ArgumentNullException("tasks");
			return WhenAllCore<object>(tasks);
		}

		public static LightTask<TResult[]> WhenAll<TResult>(params LightTask<TResult>[] tasks)
		{
			if (tasks == null)
				throw new ArgumentNullException("tasks");
			return WhenAllCore<TResult>(tasks);
		}

		/// <summary>
		/// The WhenAny overloads reject a null sequence and defer to WhenAnyCore, whose result is
		/// the winning task itself rather than its value.
		/// </summary>
		public static LightTask<LightTask> WhenAny(IEnumerable<LightTask> tasks)
		{
			if (tasks == null)
				throw new ArgumentNullException("tasks");
			return WhenAnyCore<LightTask>(tasks);
		}

		public static LightTask<LightTask<TResult>> WhenAny<TResult>(IEnumerable<LightTask<TResult>> tasks)
		{
			if (tasks == null)
				throw new ArgumentNullException("tasks");
			return WhenAnyCore<LightTask<TResult>>(tasks);
		}

		public static LightTask<LightTask> WhenAny(params LightTask[] tasks)
		{
			if (tasks == null)
				throw new ArgumentNullException("tasks");
			return WhenAnyCore<LightTask>(tasks);
		}

		public static LightTask<LightTask<TResult>> WhenAny<TResult>(params LightTask<TResult>[] tasks)
		{
			if (tasks == null)
				throw new ArgumentNullException("tasks");
			return WhenAnyCore<LightTask<TResult>>(tasks);
		}

		/// <summary>
		/// Completes with the first task found already finished, or else with the first pending
		/// task whose continuation runs. The returned task succeeds even when the winner faulted or
		/// was canceled, so callers must inspect the winner.
		/// </summary>
		internal static LightTask<TTask> WhenAnyCore<TTask>(IEnumerable<TTask> tasks) where TTask : LightTask
		{
			if (tasks == null)
				throw new ArgumentNullException("tasks");

			LightTaskCompletionSource<TTask> completion = new LightTaskCompletionSource<TTask>();
			List<TTask> pending = new List<TTask>();
			int count = 0;
			foreach (TTask task in tasks)
			{
				if (task == null)
					throw new ArgumentException("The tasks collection contains a null element.");
				// An already finished task wins at once and ends the loop, so later elements are
				// neither read nor checked for null.
				if (task.IsCompleted)
				{
					completion.SetResult(task);
					return completion.Task;
				}
				pending.Add(task);
				count++;
			}
			// Empty input throws rather than returning a task that could never finish.
			if (count == 0)
				throw new ArgumentException("The tasks collection is empty.", "tasks");

			int finishedCount = 0;
			foreach (TTask task in pending)
			{
				LightTaskExtensions.ContinueWith((LightTask)task, finished =>
				{
					// Each continuation increments the shared counter, and only the one taking it
					// from 0 to 1 sets the result; with three tasks, the second and third
					// finishers see 2 and 3 and do nothing.
					if (Interlocked.Increment(ref finishedCount) == 1)
						completion.SetResult((TTask)finished);
				});
			}
			return completion.Task;
		}

		/// <summary>
		/// Copies the sequence once into all and counts the unfinished tasks. The result is
		/// finished when the last of them finishes, and CompleteWhenAll then reads every task's
		/// final state from the copy.
		/// </summary>
		internal static LightTask<TResult[]> WhenAllCore<TResult>(IEnumerable<LightTask> tasks)
		{
			if (tasks == null)
				throw new ArgumentNullException("tasks");

			List<LightTask> pending = new List<LightTask>();
			List<LightTask> all = new List<LightTask>();
			foreach (LightTask task in tasks)
			{
				if (task == null)
					throw new ArgumentException("The tasks collection contains a null element.");
				if (!task.IsCompleted)
					pending.Add(task);
				all.Add(task);
			}
			if (all.Count == 0)
				throw new ArgumentException("The tasks collection is empty.", "tasks");

			LightTaskCompletionSource<TResult[]> completion = new LightTaskCompletionSource<TResult[]>();
			// Each continuation captures remaining. For three tasks with one already done, it
			// starts at 2, and the second continuation to run decrements it to 0 and completes the
			// result.
			int remaining = pending.Count;
			if (remaining == 0)
			{
				// The copied list is used, as on the deferred path, so the caller's sequence is
				// enumerated only once.
				CompleteWhenAll<TResult>(completion, all);
			}
			else
			{
				foreach (LightTask task in pending)
				{
					LightTaskExtensions.ContinueWith(task, finished =>
					{
						if (Interlocked.Decrement(ref remaining) == 0)
							CompleteWhenAll<TResult>(completion, all);
					});
				}
			}
			return completion.Task;
		}

		/// <summary>
		/// A fault outranks cancellation, and cancellation outranks success. If any task faulted,
		/// the result carries the inner exception of each faulted task; otherwise, if any was
		/// canceled, the result is canceled; otherwise it holds each result in input order.
		/// </summary>
		private static void CompleteWhenAll<TResult>(LightTaskCompletionSource<TResult[]> completion, IEnumerable<LightTask> tasks)
		{
			IEnumerable<LightTask> faulted = tasks.Where(t => t.IsFaulted);
			if (faulted.Any())
			{
				completion.SetExceptions(faulted.Select(t => t.Exception.InnerException));
				return;
			}
			if (tasks.Any(t => t.IsCanceled))
			{
				completion.SetCanceled();
				return;
			}
			completion.SetResult(tasks.Select(t => GetResultOrDefault<TResult>(t)).ToArray());
		}

		/// <summary>
		/// A task that is not a LightTask&lt;TResult&gt;, such as one passed through WhenAll(params
		/// LightTask[]), contributes default(TResult).
		/// </summary>
		private static TResult GetResultOrDefault<TResult>(LightTask task)
		{
			LightTask<TResult> typedTask = task as LightTask<TResult>;
			if (typedTask != null)
				return typedTask.Result;
			return default(TResult);
		}

		/// <summary>
		/// The function is wrapped in a delegate that takes state, so state travels with the task.
		/// The callback, if given, runs as a continuation and receives the task itself as its
		/// IAsyncResult.
		/// </summary>
		public static IAsyncResult BeginRun<TResult>(Func<TResult> function, AsyncCallback callback, object state)
		{
			if (function == null)
				throw new ArgumentNullException("function");

			LightTask task = Run<TResult>(s => function(), state);
			if (callback != null)
			{
				LightTaskExtensions.ContinueWith(task, finished => callback((IAsyncResult)task));
			}
			return task;
		}

		public static TResult EndRun<TResult>(IAsyncResult asyncResult)
		{
			if (asyncResult == null)
				throw new ArgumentNullException("asyncResult");

			// Only a LightTask<TResult> with the same TResult as BeginRun is accepted; anything
			// else throws ArgumentException.
			LightTask<TResult> task = asyncResult as LightTask<TResult>;
			if (task == null)
			{
				throw new ArgumentException(StringHelper.Format("The async result is not valid here{0}.", new object[] { "" }));
			}
			return LightTaskExtensions.GetResult<TResult>(task);
		}

		/// <summary>
		/// Mirrors the inner task's final state into a new task typed by the base result type.
		/// Success passes Result through the conversion that the constraint allows, a fault passes
		/// the first inner exception, and cancellation stays cancellation.
		/// </summary>
		public static LightTask<TResult> Upcast<TInnerResult, TResult>(this LightTask<TInnerResult> task) where TInnerResult : TResult
		{
			LightTaskCompletionSource<TResult> completion = new LightTaskCompletionSource<TResult>();
			LightTaskExtensions.ContinueWith(task, finished =>
			{
				switch (finished.Status)
				{
					case LightTaskStatus.Canceled:
						completion.SetCanceled();
						return;
					case LightTaskStatus.RanToCompletion:
						completion.SetResult(task.Result);
						return;
					case LightTaskStatus.Faulted:
						completion.SetException(task.Exception.InnerException);
						return;
					// Any status besides the three final ones throws inside the continuation
					// instead of completing the new task.
					default:
						throw new InvalidOperationException("The task is not in a final state.");
				}
			});
			return completion.Task;
		}

		/// <summary>
		/// beginMethod receives a callback that calls endMethod and completes the task with its
		/// result or its exception. An exception thrown by beginMethod itself faults the task too.
		/// </summary>
		public static LightTask<TR> FromAsync<TR>(Action<AsyncCallback> beginMethod, Func<IAsyncResult, TR> endMethod)
		{
			if (beginMethod == null)
				throw new ArgumentNullException("beginMethod");
			if (endMethod == null)
				throw new ArgumentNullException("endMethod");

			LightTaskCompletionSource<TR> completion = new LightTaskCompletionSource<TR>();
			try
			{
				beginMethod(asyncResult =>
				{
					try
					{
						TR result = endMethod(asyncResult);
						completion.SetResult(result);
					}
					catch (Exception ex)
					{
						completion.SetException(ex);
					}
				});
			}
			catch (Exception ex)
			{
				completion.SetException(ex);
			}
			return completion.Task;
		}

		public static LightTask FromCanceled(LightCancellationToken cancellationToken)
		{
			return FromCanceled<object>(cancellationToken);
		}

		public static LightTask<T> FromCanceled<T>(LightCancellationToken cancellationToken)
		{
			// Only an already canceled token is accepted; otherwise ArgumentOutOfRangeException is
			// thrown.
			if (!cancellationToken.IsCancellationRequested)
				throw new ArgumentOutOfRangeException("cancellationToken", "The cancellation token has not been canceled.");

			LightTaskCompletionSource<T> completion = new LightTaskCompletionSource<T>();
			completion.SetCanceled();
			return completion.Task;
		}

		public static bool IsNativeSupported()
		{
			return false;
		}

		/// <summary>
		/// The static constructor calls this last; it does nothing.
		/// </summary>
		public static void Initialize()
		{
		}

		public static void Cleanup()
		{
		}
	}
}
