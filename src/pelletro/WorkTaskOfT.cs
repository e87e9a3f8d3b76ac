using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading;

namespace pelletro
{
	// Represents an asynchronous operation that produces a result at some time in the future.
	internal class WorkTask<T0> : WorkTask
	{
		// Static delegate cached for creating instances of this task. Using a static delegate avoids
		// implicit creation of a delegate object that otherwise needs to be created at each call site.
		private static readonly WaitCallback s_invokeSelector = new WaitCallback(WorkTask<T0>.InvokeSelector);

		// Static delegate cached for creating instances of this task.  Using a static delegate avoids
		// implicit creation of a delegate object that otherwise would need to be created at each call site.
		private static readonly Action<WorkTask, T0> s_storeResult = StoreResult;

		// This field is set by TaskCompletionSource{TResult} and Task{TResult}.
		private T0 m_result;

		private Func<T0> m_valueSelector;               // Non-null only for Tasks created by supplying the action in the constructor
		private Func<object, T0> m_stateSelector;       // Non-null only for tasks created by supplying an "action<object> plus a stateobj" in the constructor
		// If processing a "Func{TState, TResult}", the object passed to the action is TState,
		// and the result is stored in Task.m_result.

		public T0 Result
		{
			get
			{
				// Reading the value first waits for completion, so a caller never sees m_result
				// before it has been stored.
				Wait();
				return m_result;
			}
		}

		/// <summary>
		/// Evaluates the value selector of the Task which is passed in as an object and stores the result.
		/// </summary>
		private static void InvokeSelector(Object a)
		{
			// The pool passes this task as the state object, so the cast never yields null here;
			// MarkRunning runs before the selector so the task is marked as started first.
			var task = a as WorkTask<T0>;
			task.MarkRunning();

			T0 result = default(T0);
			try
			{
				// The kind flag decides which selector runs: Function means the parameterless one,
				// anything else the state one with State as its argument.
				if (task.Kind == WorkTask.ActionKind.Function) result = task.m_valueSelector();
				else result = task.m_stateSelector(task.State);
			}
			catch (Exception ex)
			{
				// Store the exception in the task instead of crashing the process.
				task.TrySetException(ex, true);
				// Returning here keeps a faulted task from also being completed with the default
				// value below.
				return;
			}

			// A selector that returns normally completes the task with its value; passing true
			// makes a second completion throw instead of being ignored.
			task.TrySetResult(result, true);
		}

		private static void StoreResult(WorkTask task, T0 result)
		{
			((WorkTask<T0>)task).m_result = result;
		}

		#region additions
		// Constructors
		public WorkTask(Func<T0> func)
			: base(WorkTaskStatus.Created)
		{
			SetValueSelector(func);
		}

		public WorkTask(Func<object, T0> func, object state)
			: base(WorkTaskStatus.Created)
		{
			SetStateSelector(func, state);
		}

		internal WorkTask(WorkTaskStatus status)
			: base(status)
		{
		}

		internal WorkTask(object state, WorkTaskStatus status)
			: base(state, status)
		{
		}

		// Continuation Methods

		/// <summary>
		/// Creates a continuation that executes when the target <see cref="WorkTask">Task</see> completes.
		/// </summary>
		/// <param name="continuationAction">
		/// An action to run when the <see cref="WorkTask">Task</see> completes. When run, the delegate will be
		/// passed the completed task as an argument.
		/// </param>
		/// <returns>A new continuation <see cref="WorkTask">Task</see>.</returns>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="continuationAction"/> argument is null.
		/// </exception>
		public WorkTask whwxy(Action<WorkTask<T0>> continuationAction)
		{
			if (continuationAction == null)
			{
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(117768));
			}
			// The continuation captures this task, so the action sees the finished task itself;
			// AddContinuation ties its start to this task's completion.
			var continuation = new WorkTask(() => continuationAction(this));
			AddContinuation(continuation);
			return continuation;
		}

		/// <summary>
		/// Creates a continuation that executes when the target <see cref="WorkTask">Task</see> completes.
		/// </summary>
		/// <param name="continuationAction">
		/// An action to run when the <see cref="WorkTask">Task</see> completes.  When run, the delegate will be
		/// passed the completed task as an argument.
		/// </param>
		/// <param name="scheduler">
		/// A scheduler that must not be null.
		/// </param>
		/// <returns>A new continuation <see cref="WorkTask">Task</see>.</returns>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="continuationAction"/> argument is null.
		/// </exception>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="scheduler"/> argument is null.
		/// </exception>
		public WorkTask ojfue(Action<WorkTask<T0>> continuationAction, WorkTaskScheduler scheduler)
		{
			if (scheduler == null)
			{
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(117796));
			}

			// The scheduler is checked for null but not otherwise used; the continuation runs
			// exactly as with whwxy.
			return whwxy(continuationAction);
		}

		/// <summary>
		/// Creates a continuation <see cref="dpnks{TNewResult}">Task{TNewResult}</see> that executes when the target <see cref="dpnks{TNewResult}">Task{TNewResult}</see> completes.
		/// </summary>
		/// <param name="continuationFunction">
		/// A function to run when the <see cref="WorkTask">Task</see> completes. When run, the delegate will be
		/// passed the completed task as an argument.
		/// </param>
		/// <returns>A new continuation <see cref="dpnks{TNewResult}">Task{TNewResult}</see>.</returns>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="continuationFunction"/> argument is null.
		/// </exception>
		public WorkTask<TNewResult> bucuk<TNewResult>(Func<WorkTask<T0>, TNewResult> continuationFunction)
		{
			if (continuationFunction == null)
			{
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(117768));
			}
			// The continuation's result is whatever the function returns when handed this
			// completed task.
			var continuation = new WorkTask<TNewResult>(() => continuationFunction(this));
			AddContinuation(continuation);
			return continuation;
		}

		/// <summary>
		/// Creates a continuation <see cref="dpnks{TNewResult}">Task</see> that executes when the target <see cref="dpnks{TNewResult}">Task{TNewResult}</see> completes.
		/// </summary>
		/// <param name="continuationFunction">
		/// A function to run when the <see cref="WorkTask">Task</see> completes. When run, the delegate will be
		/// passed the completed task as an argument.
		/// </param>
		/// <param name="scheduler">
		/// A scheduler that must not be null.
		/// </param>
		/// <returns>A new continuation <see cref="dpnks{TNewResult}">Task{TNewResult}</see>.</returns>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="continuationFunction"/> argument is null.
		/// </exception>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="scheduler"/> argument is null.
		/// </exception>
		public WorkTask<TNewResult> hkask<TNewResult>(Func<WorkTask<T0>, TNewResult> continuationFunction, WorkTaskScheduler scheduler)
		{
			if (scheduler == null)
			{
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(117796));
			}

			// As with ojfue, the scheduler only has to be non-null and has no effect on where the
			// continuation runs.
			return bucuk<TNewResult>(continuationFunction);
		}
		#endregion

		internal bool TrySetResult(T0 p0, bool p1)
		{
			// The cached delegate writes the value into m_result only if the transition to the
			// completed state succeeds; with p1 false a losing caller gets false back instead of
			// an exception.
			return TrySetStatus(WorkTaskStatus.RanToCompletion, s_storeResult, null, null, p0, p1);
		}

		protected override void ScheduleExecution()
		{
			// Tasks built only from a status, as WorkTaskCompletionSource builds them, have no selector and are never
			// queued; they finish only when completed by hand.
			if (m_valueSelector != null || m_stateSelector != null)
				ThreadPoolQueue.QueueWorkItem(s_invokeSelector, this);
		}

		#region additions

		private void SetValueSelector(Func<T0> a)
		{
			if (a == null)
			{
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(117958));
			}

			m_valueSelector = a;
			// A parameterless selector takes no state, so any stored state is cleared to keep the
			// kind flag and the state consistent.
			State = null;
			Kind = WorkTask.ActionKind.Function;
		}

		private void SetStateSelector(Func<object, T0> a, object b)
		{
			if (a == null)
			{
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(117958));
			}

			m_stateSelector = a;
			State = b;
			Kind = WorkTask.ActionKind.FunctionWithState;
		}
		#endregion
	}

	// Provides an awaitable object that allows for configured awaits on Task.
	// This type is intended for compiler use only.
	internal struct ConfiguredWorkTaskAwaiter : IAwaiter
	{
		private readonly WorkTask m_task;
		private readonly bool m_continueOnCapturedContext;


		internal ConfiguredWorkTaskAwaiter(WorkTask task, bool continueOnCapturedContext)
		{
			if (task == null)
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(12690));
			m_task = task;
			m_continueOnCapturedContext = continueOnCapturedContext;
		}

		public bool IsCompleted { get { return m_task.IsCompleted; } }
		public void OnCompleted(Action p0) { WorkTaskAwaiterHelpers.ScheduleContinuation(m_task, p0, m_continueOnCapturedContext); }
		/// <summary>
		/// Reading the outcome goes through WorkTaskHelpers, which receives the task and can surface its
		/// stored error.
		/// </summary>
		public void GetResult() { WorkTaskHelpers.WaitAndUnwrapException(m_task); }
	}

	// Provides an awaitable object that allows for configured awaits on Task<TResult>.
	// This type is intended for compiler use only.
	internal struct ConfiguredWorkTaskAwaiter<T0> : IAwaiter
	{
		private readonly WorkTask<T0> m_task;
		private readonly bool m_continueOnCapturedContext;


		internal ConfiguredWorkTaskAwaiter(WorkTask<T0> task, bool continueOnCapturedContext)
		{
			if (task == null)
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(12690));
			m_task = task;
			m_continueOnCapturedContext = continueOnCapturedContext;
		}

		public bool IsCompleted { get { return m_task.IsCompleted; } }
		public void OnCompleted(Action p0) { WorkTaskAwaiterHelpers.ScheduleContinuation(m_task, p0, m_continueOnCapturedContext); }
		/// <summary>
		/// The value is read through WorkTaskHelpers rather than straight from the Result property.
		/// </summary>
		public T0 GetResult() { return WorkTaskHelpers.WaitAndUnwrapResult<T0>(m_task); }
	}

	internal struct ConfiguredWorkTaskAwaitable : IAwaiter
	{
		ConfiguredWorkTaskAwaiter m_awaitable;

		internal ConfiguredWorkTaskAwaitable(WorkTask task, bool continueOnCapturedContext)
		{
			m_awaitable = new ConfiguredWorkTaskAwaiter(task, continueOnCapturedContext);
		}
		/// <summary>
		/// Returning a copy of itself lets this struct serve both as the awaitable and as its own
		/// awaiter.
		/// </summary>
		public ConfiguredWorkTaskAwaitable jstnn() { return this; }
		public bool IsCompleted { get { return m_awaitable.IsCompleted; } }
		public void OnCompleted(Action p0) { m_awaitable.OnCompleted(p0); }
		public void GetResult() { m_awaitable.GetResult(); }
	}

	internal struct ConfiguredWorkTaskAwaitable<T0> : IAwaiter
	{
		ConfiguredWorkTaskAwaiter<T0> m_awaitable;

		internal ConfiguredWorkTaskAwaitable(WorkTask<T0> task, bool continueOnCapturedContext)
		{
			m_awaitable = new ConfiguredWorkTaskAwaiter<T0>(task, continueOnCapturedContext);
		}
		/// <summary>
		/// Same as ConfiguredWorkTaskAwaitable: the struct is its own awaiter, and copies share the one wrapped task.
		/// </summary>
		public ConfiguredWorkTaskAwaitable<T0> sjkek() { return this; }
		public bool IsCompleted { get { return m_awaitable.IsCompleted; } }
		public void OnCompleted(Action p0) { m_awaitable.OnCompleted(p0); }
		public T0 GetResult() { return m_awaitable.GetResult(); }
	}

	// Utility methods for implementing TaskAwaiters.
	internal static class WorkTaskAwaiterHelpers
	{
		static WorkTaskAwaiterHelpers()
		{
            WorkTaskCombinators.EnsureInitialized();
		}

		internal static void ScheduleContinuation(WorkTask p0, Action p1, bool p2)
		{
            // When this check holds the continuation is never registered, so p1 is not called.
            if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3036)) return;

			if (p0 == null)
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(12690));
			if (p1 == null)
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(117768));

			// The completed task handed to the callback is dropped; the awaiter reads the outcome
			// itself through WorkTaskHelpers.
			WorkTaskHelpers.ContinueWith(p0, completedTask => p1());
		}
	}

	[Serializable]
	internal class WorkTaskCanceledException : yqulg
	{
		public WorkTaskCanceledException() { }

		public WorkTaskCanceledException(string message)
				: base(message) { }

		public WorkTaskCanceledException(string message, Exception innerException)
				: base(message, innerException) { }
	}

	internal class WorkTaskCompletionSource<T0>
	{
		private readonly WorkTask<T0> m_task;

		public WorkTaskCompletionSource()
		{
			// Built from a status only, with no selector, so the task changes state only through
			// the methods below.
			m_task = new WorkTask<T0>(WorkTaskStatus.WaitingForActivation);
		}

		public WorkTaskCompletionSource(Object state)
		{
			m_task = new WorkTask<T0>(state, WorkTaskStatus.WaitingForActivation);
		}

		public WorkTask<T0> Task { get { return m_task; } }

		/// <summary>
		/// The void methods pass true and throw if the task is already complete; the bool ones pass
		/// false and report whether this call won.
		/// </summary>
		public void SetCanceled()
		{
			// Cancels the task; a second completion of any kind throws.
			m_task.TrySetCanceled(true);
		}

		public bool TrySetCanceled()
		{
			return m_task.TrySetCanceled(false);
		}

		public void SetException(Exception p0)
		{
			m_task.TrySetException(p0, true);
		}

		/// <summary>
		/// Faults the task with every exception in the sequence at once.
		/// </summary>
		public void SetExceptions(IEnumerable<Exception> p0)
		{
			m_task.TrySetExceptions(p0, true);
		}

		public bool TrySetException(Exception p0)
		{
			return m_task.TrySetException(p0, false);
		}

		public bool TrySetExceptions(IEnumerable<Exception> p0)
		{
			return m_task.TrySetExceptions(p0, false);
		}

		/// <summary>
		/// Completes with a value through the same path a pool-run selector uses, so the value is
		/// readable through Result afterwards.
		/// </summary>
		public void SetResult(T0 p0)
		{
			m_task.TrySetResult(p0, true);
		}

		public bool TrySetResult(T0 p0)
		{
			return m_task.TrySetResult(p0, false);
		}
	}

	#region Some Stubbing out
	// Represents an operation scheduler.
	internal sealed class WorkTaskScheduler
	{
		static WorkTaskScheduler s_default;

		private WorkTaskScheduler()
		{
		}

		public static WorkTaskScheduler Default
		{
			get { return s_default; }
		}

		static WorkTaskScheduler()
		{
			// A single instance is made once; the private constructor means Default is the only way
			// to get one.
			s_default = new WorkTaskScheduler();
		}
	}
	#endregion
}
