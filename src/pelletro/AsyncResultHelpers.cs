/*
 * Bridges WorkTask to the IAsyncResult Begin/End pattern: ToAsyncResult exposes a task, wrapped in
 * TaskAsyncResult when state is given, and schedules the callback, while End and EndWithResult
 * unwrap that same object back to its task and pass it to WorkTaskHelpers.End.
 */
using System;
using System.Threading;

namespace pelletro {
	static class AsyncResultHelpers {
		public static TR EndWithResult<TR>( IAsyncResult a) {
			if( a == null)
				throw new ArgumentNullException( "asyncResult"); 		// notranslate
			var task = a as TaskAsyncResult;
			// Unwraps TaskAsyncResult to reach the inner task; otherwise a itself must be a WorkTask<TR>, or
			// the cast throws.
			WorkTask<TR> dAB = task == null ? (WorkTask<TR>) a : (WorkTask<TR>) task.Task;
			WorkTaskHelpers.End( dAB);
			return dAB.Result;
		}

		public static void End( IAsyncResult a) {
			if( a == null)
				throw new ArgumentNullException( "asyncResult"); 		// notranslate
			var task = a as TaskAsyncResult;
			// Same unwrapping as EndWithResult, so an IAsyncResult from elsewhere makes the cast
			// throw.
			var dAB = task == null ? (WorkTask) a : task.Task;
			WorkTaskHelpers.End( dAB);
		}

		public static IAsyncResult ToAsyncResult( AsyncCallback callback,object yi,WorkTask dAB) {
			AsyncCallback glx = callback;
			// Without state the task itself serves as the result; a non-null state needs the
			// wrapper so that AsyncState returns it.
			IAsyncResult a = yi != null ? (IAsyncResult) new TaskAsyncResult( dAB,yi) : dAB;
			if( glx != null)
				WorkTaskHelpers.ContinueWith( dAB, ac => glx( a));
			return a;
		}
	}

	/// <summary>
	/// Takes completion, the wait handle and synchronous completion from the task, but AsyncState
	/// from the stored state.
	/// </summary>
	class TaskAsyncResult : IAsyncResult {
		private readonly IAsyncResult inner;
		private readonly WorkTask task;
		private readonly object state;
		public TaskAsyncResult( WorkTask task, object state) {
			if( task == null)
				throw new ArgumentNullException( "task"); 		// notranslate
			this.task = task;
			this.state = state;
			inner = task;
		}
		public bool IsCompleted { get { return inner.IsCompleted; } }
		public System.Threading.WaitHandle AsyncWaitHandle { get { return inner.AsyncWaitHandle; } }
		public object AsyncState { get { return state; } }
		public bool CompletedSynchronously { get { return inner.CompletedSynchronously; } }
		public WorkTask Task { get { return task; } }
	}
}
