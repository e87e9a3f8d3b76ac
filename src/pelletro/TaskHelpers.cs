/*
 * Extension methods for Task and Task<T> that block on tasks while surfacing the inner exception
 * rather than the AggregateException, chain continuations, and compose tasks in LINQ query syntax
 * through Select, Bind and SelectMany. WithTimeout and WithCancellation race the caller's task
 * against a delay or a token-driven TaskCompletionSource. The public entry points check arguments
 * eagerly and then hand off to private or async Core methods, so misuse fails at the call rather
 * than inside the returned task. The class keeps no shared state beyond one cached cancellation
 * delegate per result type.
 */
namespace pelletro {
	using System;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Threading;
	using System.Threading.Tasks;

	internal static class TaskHelpers {
		/// <summary>
		/// Instance methods win over extension methods in C# overload resolution, so these calls
		/// reach Task's own members and do not recurse.
		/// </summary>
		public static TaskAwaiter GetAwaiter(this Task task) {
			return task.GetAwaiter();
		}

		public static TaskAwaiter<TResult> GetAwaiter<TResult>(this Task<TResult> task) {
			return task.GetAwaiter();
		}

		public static ConfiguredTaskAwaitable ConfigureAwait(this Task task, bool continueOnCapturedContext) {
			return task.ConfigureAwait(continueOnCapturedContext);
		}

		public static ConfiguredTaskAwaitable<TResult> ConfigureAwait<TResult>(this Task<TResult> task, bool continueOnCapturedContext) {
			return task.ConfigureAwait(continueOnCapturedContext);
		}

		/// <summary>
		/// Blocks until the task finishes, then reads Result, which cannot block again because the
		/// wait already completed.
		/// </summary>
		public static TResult WaitAndUnwrapResult<TResult>(this Task<TResult> task) {
			WaitAndUnwrapException(task);
			return task.Result;
		}

		/// <summary>
		/// On timeout, returns false with result set to default, and the task keeps running.
		/// </summary>
		public static bool TryWaitAndUnwrapResult<TResult>(this Task<TResult> task, int timeout, out TResult result) {
			if (WaitAndUnwrapException(task, timeout)) {
				result = task.Result;
				return true;
			}
			result = default(TResult);
			return false;
		}

		public static void WaitAndUnwrapException(this Task task) {
			try {
				task.Wait();
			}
			catch (AggregateException ex) {
				Exception inner = ex.InnerException;
				if (inner == null) {
					inner = ex;
				}
				ExceptionHelper.Rethrow(inner);
			}
			// Rejects any final status other than RanToCompletion with an
			// InvalidOperationException.
			EnsureRanToCompletion(task);
		}

		public static bool WaitAndUnwrapException(this Task task, int timeout) {
			try {
				// A false return means the time ran out before the task finished; no exception is
				// involved in that case.
				if (!task.Wait(timeout)) {
					return false;
				}
			}
			catch (AggregateException ex) {
				Exception inner = ex.InnerException;
				if (inner == null) {
					inner = ex;
				}
				ExceptionHelper.Rethrow(inner);
			}
			EnsureRanToCompletion(task);
			return true;
		}

		public static Task Then(this Task task, Action<Task> action) {
			if (task == null) {
				throw new ArgumentNullException("task");
			}
			if (action == null) {
				throw new ArgumentNullException("action");
			}
			// With default continuation options, the action runs whether the task succeeded,
			// faulted or was canceled, and receives the task itself.
			return task.ContinueWith(action);
		}

		public static Task Then(this Task task, Action<Task, object> action, object state) {
			if (task == null) {
				throw new ArgumentNullException("task");
			}
			if (action == null) {
				throw new ArgumentNullException("action");
			}
			return task.ContinueWith(action, state);
		}

		public static Task<TContinuationResult> Then<TContinuationResult>(this Task task, Func<Task, TContinuationResult> func) {
			if (task == null) {
				throw new ArgumentNullException("task");
			}
			if (func == null) {
				throw new ArgumentNullException("func");
			}
			return task.ContinueWith(func);
		}

		public static Task<TContinuationResult> Then<TOriginalResult, TContinuationResult>(this Task<TOriginalResult> task, Func<Task<TOriginalResult>, TContinuationResult> function) {
			if (task == null) {
				throw new ArgumentNullException("task");
			}
			if (function == null) {
				throw new ArgumentNullException("function");
			}
			return task.ContinueWith(function);
		}

		public static Task<TValue> ToCompletedTask<TValue>(this TValue value) {
			return Task.FromResult(value);
		}

		public static Task AsTask(this Task task) {
			return task;
		}

		public static void WaitUnwrapped(this Task task) {
			try {
				task.Wait();
			}
			catch (AggregateException ex) {
				// Only the first inner exception is thrown, and any others in the aggregate are
				// dropped.
				throw ex.InnerExceptions.First();
			}
		}

		public static bool WaitUnwrapped(this Task task, TimeSpan timeout) {
			try {
				return task.Wait(timeout);
			}
			catch (AggregateException ex) {
				throw ex.InnerExceptions.First();
			}
		}

		/// <summary>
		/// The argument checks run here, outside the async SelectCore, so a null argument throws at
		/// the call instead of being stored in the returned task.
		/// </summary>
		public static Task<TR> Select<TA, TR>(this Task<TA> task, Func<TA, TR> function) {
			if (task == null) {
				throw new ArgumentNullException("task");
			}
			if (function == null) {
				throw new ArgumentNullException("function");
			}
			return SelectCore(task, function);
		}

		public static async Task<TR> SelectCore<TA, TR>(this Task<TA> task, Func<TA, TR> function) {
			return function(await task.ConfigureAwait(false));
		}

		public static Task<TR> Bind<TA, TR>(this Task<TA> task, Func<TA, Task<TR>> function) {
			if (task == null) {
				throw new ArgumentNullException("task");
			}
			if (function == null) {
				throw new ArgumentNullException("function");
			}
			return BindCore(task, function);
		}

		/// <summary>
		/// Awaits the source, passes its value to the function, then awaits the task that the
		/// function returns. A fault at either step faults the result.
		/// </summary>
		public static async Task<TR> BindCore<TA, TR>(this Task<TA> task, Func<TA, Task<TR>> function) {
			return await function(await task.ConfigureAwait(false)).ConfigureAwait(false);
		}

		/// <summary>
		/// This overload lets query syntax like "from a in t from b in f(a) select g(a, b)"
		/// compile: the first Bind yields a, the second yields b, and g's value is wrapped as an
		/// already-completed task.
		/// </summary>
		public static Task<TR> SelectMany<TA1, TA2, TR>(this Task<TA1> task, Func<TA1, Task<TA2>> function1, Func<TA1, TA2, TR> function2) {
			if (task == null) {
				throw new ArgumentNullException("task");
			}
			if (function1 == null) {
				throw new ArgumentNullException("function1");
			}
			if (function2 == null) {
				throw new ArgumentNullException("function2");
			}
			return Bind(task, first => Bind(function1(first), second => function2(first, second).ToCompletedTask()));
		}

		public static Task<TR> SelectMany<TA, TR>(this Task<TA> task, Func<TA, Task<TR>> function) {
			return Bind(task, function);
		}

		public static Task<T> WithTimeout<T>(this Task<T> task, TimeSpan timeout) {
			if (task == null) {
				throw new ArgumentNullException("task");
			}
			// A task that has already completed cannot time out, so it is returned as is.
			if (!task.IsCompleted) {
				return WithTimeoutCore<T>(task, timeout);
			}
			return task;
		}

		public static Task WithTimeout(this Task task, TimeSpan timeout) {
			if (task == null) {
				throw new ArgumentNullException("task");
			}
			if (!task.IsCompleted) {
				return WithTimeoutCore(task, timeout);
			}
			return task;
		}

		public static Task<T> WithTimeout<T>(this Task<T> task, int millisecondsTimeout) {
			// -1 is accepted and means an infinite delay, and anything below it throws. For
			// example, 500 becomes a 500 ms TimeSpan.
			TimeSpan timeout = (millisecondsTimeout >= -1) ? new TimeSpan(0, 0, 0, 0, millisecondsTimeout) : throw new ArgumentOutOfRangeException("millisecondsTimeout");
			return WithTimeout<T>(task, timeout);
		}

		public static Task WithTimeout(this Task task, int millisecondsTimeout) {
			TimeSpan timeout = (millisecondsTimeout >= -1) ? new TimeSpan(0, 0, 0, 0, millisecondsTimeout) : throw new ArgumentOutOfRangeException("millisecondsTimeout");
			return WithTimeout(task, timeout);
		}

		public static Task<T> WithCancellation<T>(this Task<T> task, CancellationToken token) {
			if (task == null) {
				throw new ArgumentNullException("task");
			}
			// There is nothing to race when the task has completed or the token can never be
			// canceled, so the same task is returned.
			if (!task.IsCompleted && !token.Equals(CancellationToken.None)) {
				// A token that is already canceled throws OperationCanceledException here, at the
				// call.
				token.ThrowIfCancellationRequested();
				return WithCancellationCore<T>(task, token);
			}
			return task;
		}

		public static Task WithCancellation(this Task task, CancellationToken token) {
			if (task == null) {
				throw new ArgumentNullException("task");
			}
			if (!task.IsCompleted && !token.Equals(CancellationToken.None)) {
				token.ThrowIfCancellationRequested();
				return WithCancellationCore(task, token);
			}
			return task;
		}

		public static void ObserveExceptions(this Task task) {
			if (task == null) {
				throw new ArgumentNullException("task");
			}
			if (!task.IsCompleted) {
				// Reading Exception marks a fault as observed, so it is not reported as an
				// unobserved task exception. An unfinished task gets this read in a continuation.
				Then(task, t => { _ = t.Exception; });
			}
			else {
				_ = task.Exception;
			}
		}

		/// <summary>
		/// Because this method is async, a null task produces a faulted returned task instead of
		/// throwing at the call.
		/// </summary>
		public static async Task Unwrap(this Task<Task> task) {
			if (task == null) {
				throw new ArgumentNullException("task");
			}
			Task innerTask = await task.ConfigureAwait(false);
			await innerTask.ConfigureAwait(false);
		}

		public static async Task<T> Unwrap<T>(this Task<Task<T>> task) {
			if (task == null) {
				throw new ArgumentNullException("task");
			}
			Task<T> innerTask = await task.ConfigureAwait(false);
			return await innerTask.ConfigureAwait(false);
		}

		private static async Task<T> WithCancellationCore<T>(Task<T> task, CancellationToken token) {
			TaskCompletionSource<T> cancellationSource = new TaskCompletionSource<T>();
			// The registration cancels cancellationSource when the token fires. Disposing it at
			// the end of the using block detaches the callback once either side wins.
			using (token.Register(CancellationCallback<T>.Callback, cancellationSource)) {
				Task<T> completedTask = await Task.WhenAny(task, cancellationSource.Task).ConfigureAwait(false);
				// If the cancellation task wins, awaiting it throws TaskCanceledException. The
				// original task is not stopped and keeps running.
				return await completedTask.ConfigureAwait(false);
			}
		}

		private static async Task WithCancellationCore(Task task, CancellationToken token) {
			TaskCompletionSource<VoidResult> cancellationSource = new TaskCompletionSource<VoidResult>();
			using (token.Register(CancellationCallback<VoidResult>.Callback, cancellationSource)) {
				Task completedTask = await Task.WhenAny(task, cancellationSource.Task).ConfigureAwait(false);
				await completedTask.ConfigureAwait(false);
			}
		}

		private static async Task WithTimeoutCore(Task task, TimeSpan timeout) {
			using (CancellationTokenSource delayCancellation = new CancellationTokenSource()) {
				// A value of -1 milliseconds makes the delay infinite. With a 500 ms timeout and a
				// task that finishes at 200 ms, WhenAny returns the task, the delay is canceled,
				// and the task's outcome is awaited.
				Task delayTask = Task.Delay((int)timeout.TotalMilliseconds, delayCancellation.Token);
				Task completedTask = await Task.WhenAny(task, delayTask).ConfigureAwait(false);
				if (completedTask == delayTask) {
					// The original task is left running and is not observed after this throw.
					throw new TimeoutException();
				}
				// Cancels the pending delay so its timer does not stay alive once the task has
				// won.
				delayCancellation.Cancel();
				await completedTask.ConfigureAwait(false);
			}
		}

		private static async Task<T> WithTimeoutCore<T>(Task<T> task, TimeSpan timeout) {
			using (CancellationTokenSource delayCancellation = new CancellationTokenSource()) {
				Task delayTask = Task.Delay((int)timeout.TotalMilliseconds, delayCancellation.Token);
				Task completedTask = await Task.WhenAny(task, delayTask).ConfigureAwait(false);
				if (completedTask == delayTask) {
					throw new TimeoutException();
				}
				delayCancellation.Cancel();
				return await task.ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Called only after a wait that returned normally, so any status other than
		/// RanToCompletion throws InvalidOperationException.
		/// </summary>
		private static void EnsureRanToCompletion(this Task task) {
			if (task.Status != TaskStatus.RanToCompletion) {
				throw new InvalidOperationException("The task should be completed at this point, but it is in " + task.Status);
			}
		}

		private static class CancellationCallback<T> {
			/// <summary>
			/// One static delegate is created per result type and passed the TaskCompletionSource
			/// as state, so a registration needs no closure. TrySetCanceled makes a repeated or
			/// late call harmless.
			/// </summary>
			public static readonly Action<object> Callback = state => ((TaskCompletionSource<T>)state).TrySetCanceled();
		}
	}
}
