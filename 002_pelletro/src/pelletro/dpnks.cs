using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading;

namespace pelletro
{
	// Represents an asynchronous operation that produces a result at some time in the future.
	internal class dpnks<T0> : WorkTask
	{
		// Static delegate cached for creating instances of this task. Using a static delegate avoids
		// implicit creation of a delegate object that otherwise needs to be created at each call site.
		private static readonly WaitCallback s_invokeSelector = new WaitCallback(dpnks<T0>.InvokeSelector);

		// Static delegate cached for creating instances of this task.  Using a static delegate avoids
		// implicit creation of a delegate object that otherwise would need to be created at each call site.
		private static readonly Action<WorkTask, T0> s_storeResult = StoreResult;

		// This field is set by TaskCompletionSource{TResult} and Task{TResult}.
		private T0 m_result;

		private Func<T0> m_valueSelector;               // Non-null only for Tasks created by supplying the action in the constructor
		private Func<object, T0> m_stateSelector;       // Non-null only for tasks created by supplying an "action<object> plus a stateobj" in the constructor
		// If processing a "Func{TState, TResult}", the object passed to the action is TState,
		// and the result is stored in Task.m_result.

		public T0 rdlze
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
			var task = a as dpnks<T0>;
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
			task.mehyv(result, true);
		}

		private static void StoreResult(WorkTask task, T0 result)
		{
			((dpnks<T0>)task).m_result = result;
		}

		#region additions
		// Constructors
		public dpnks(Func<T0> func)
			: base(sntnq.ukfup)
		{
			SetValueSelector(func);
		}

		public dpnks(Func<object, T0> func, object state)
			: base(sntnq.ukfup)
		{
			SetStateSelector(func, state);
		}

		internal dpnks(sntnq status)
			: base(status)
		{
		}

		internal dpnks(object state, sntnq status)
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
		public WorkTask whwxy(Action<dpnks<T0>> continuationAction)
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
		public WorkTask ojfue(Action<dpnks<T0>> continuationAction, exexc scheduler)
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
		public dpnks<TNewResult> bucuk<TNewResult>(Func<dpnks<T0>, TNewResult> continuationFunction)
		{
			if (continuationFunction == null)
			{
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(117768));
			}
			// The continuation's result is whatever the function returns when handed this
			// completed task.
			var continuation = new dpnks<TNewResult>(() => continuationFunction(this));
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
		public dpnks<TNewResult> hkask<TNewResult>(Func<dpnks<T0>, TNewResult> continuationFunction, exexc scheduler)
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

		internal bool mehyv(T0 p0, bool p1)
		{
			// The cached delegate writes the value into m_result only if the transition to the
			// completed state succeeds; with p1 false a losing caller gets false back instead of
			// an exception.
			return TrySetStatus(sntnq.xqklm, s_storeResult, null, null, p0, p1);
		}

		protected override void ScheduleExecution()
		{
			// Tasks built only from a status, as flkks builds them, have no selector and are never
			// queued; they finish only when completed by hand.
			if (m_valueSelector != null || m_stateSelector != null)
				phwtw.kcgrm(s_invokeSelector, this);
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
	internal struct quppx : kuojv
	{
		private readonly WorkTask m_task;
		private readonly bool m_continueOnCapturedContext;


		internal quppx(WorkTask task, bool continueOnCapturedContext)
		{
			if (task == null)
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(12690));
			m_task = task;
			m_continueOnCapturedContext = continueOnCapturedContext;
		}

		public bool ygppg { get { return m_task.IsCompleted; } }
		public void xesyt(Action p0) { qhwrt.vvmpg(m_task, p0, m_continueOnCapturedContext); }
		/// <summary>
		/// Reading the outcome goes through vexkv, which receives the task and can surface its
		/// stored error.
		/// </summary>
		public void ygvyu() { vexkv.gndpz(m_task); }
	}

	// Provides an awaitable object that allows for configured awaits on Task<TResult>.
	// This type is intended for compiler use only.
	internal struct mkjxa<T0> : kuojv
	{
		private readonly dpnks<T0> m_task;
		private readonly bool m_continueOnCapturedContext;


		internal mkjxa(dpnks<T0> task, bool continueOnCapturedContext)
		{
			if (task == null)
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(12690));
			m_task = task;
			m_continueOnCapturedContext = continueOnCapturedContext;
		}

		public bool asumd { get { return m_task.IsCompleted; } }
		public void xesyt(Action p0) { qhwrt.vvmpg(m_task, p0, m_continueOnCapturedContext); }
		/// <summary>
		/// The value is read through vexkv rather than straight from the rdlze property.
		/// </summary>
		public T0 buarf() { return vexkv.mnmow<T0>(m_task); }
	}

	internal struct jjukb : kuojv
	{
		quppx m_awaitable;

		internal jjukb(WorkTask task, bool continueOnCapturedContext)
		{
			m_awaitable = new quppx(task, continueOnCapturedContext);
		}
		/// <summary>
		/// Returning a copy of itself lets this struct serve both as the awaitable and as its own
		/// awaiter.
		/// </summary>
		public jjukb jstnn() { return this; }
		public bool shsgo { get { return m_awaitable.ygppg; } }
		public void xesyt(Action p0) { m_awaitable.xesyt(p0); }
		public void tkhyi() { m_awaitable.ygvyu(); }
	}

	internal struct ihyld<T0> : kuojv
	{
		mkjxa<T0> m_awaitable;

		internal ihyld(dpnks<T0> task, bool continueOnCapturedContext)
		{
			m_awaitable = new mkjxa<T0>(task, continueOnCapturedContext);
		}
		/// <summary>
		/// Same as jjukb: the struct is its own awaiter, and copies share the one wrapped task.
		/// </summary>
		public ihyld<T0> sjkek() { return this; }
		public bool uybis { get { return m_awaitable.asumd; } }
		public void xesyt(Action p0) { m_awaitable.xesyt(p0); }
		public T0 qlrry() { return m_awaitable.buarf(); }
	}

	// Utility methods for implementing TaskAwaiters.
	internal static class qhwrt
	{
		static qhwrt()
		{
            fmekz.psaey();
		}

		internal static void vvmpg(WorkTask p0, Action p1, bool p2)
		{
            // When this check holds the continuation is never registered, so p1 is not called.
            if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3036)) return;

			if (p0 == null)
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(12690));
			if (p1 == null)
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(117768));

			// The completed task handed to the callback is dropped; the awaiter reads the outcome
			// itself through vexkv.
			vexkv.zhfgj(p0, completedTask => p1());
		}
	}

	[Serializable]
	internal class pgfiv : yqulg
	{
		public pgfiv() { }

		public pgfiv(string message)
				: base(message) { }

		public pgfiv(string message, Exception innerException)
				: base(message, innerException) { }
	}

	internal class flkks<T0>
	{
		private readonly dpnks<T0> m_task;

		public flkks()
		{
			// Built from a status only, with no selector, so the task changes state only through
			// the methods below.
			m_task = new dpnks<T0>(sntnq.guuwp);
		}

		public flkks(Object state)
		{
			m_task = new dpnks<T0>(state, sntnq.guuwp);
		}

		public dpnks<T0> nbmcb { get { return m_task; } }

		/// <summary>
		/// The void methods pass true and throw if the task is already complete; the bool ones pass
		/// false and report whether this call won.
		/// </summary>
		public void otymt()
		{
			// Cancels the task; a second completion of any kind throws.
			m_task.TrySetCanceled(true);
		}

		public bool rxdis()
		{
			return m_task.TrySetCanceled(false);
		}

		public void ctunr(Exception p0)
		{
			m_task.TrySetException(p0, true);
		}

		/// <summary>
		/// Faults the task with every exception in the sequence at once.
		/// </summary>
		public void yfhnl(IEnumerable<Exception> p0)
		{
			m_task.TrySetExceptions(p0, true);
		}

		public bool qhhgr(Exception p0)
		{
			return m_task.TrySetException(p0, false);
		}

		public bool ysiqd(IEnumerable<Exception> p0)
		{
			return m_task.TrySetExceptions(p0, false);
		}

		/// <summary>
		/// Completes with a value through the same path a pool-run selector uses, so the value is
		/// readable through rdlze afterwards.
		/// </summary>
		public void sdbte(T0 p0)
		{
			m_task.mehyv(p0, true);
		}

		public bool gipuf(T0 p0)
		{
			return m_task.mehyv(p0, false);
		}
	}

	#region Some Stubbing out
	// Represents an operation scheduler.
	internal sealed class exexc
	{
		static exexc s_default;

		private exexc()
		{
		}

		public static exexc tijrz
		{
			get { return s_default; }
		}

		static exexc()
		{
			// A single instance is made once; the private constructor means tijrz is the only way
			// to get one.
			s_default = new exexc();
		}
	}
	#endregion
}
