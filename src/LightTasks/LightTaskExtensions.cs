using System;
using pelletro;

namespace LightTasks
{
	internal static class LightTaskExtensions
	{
		public static LightTask ContinueWith(this LightTask task, Action<LightTask> continuation)
		{
			if (continuation == null)
				throw new ArgumentNullException("continuation");
			return task.Then((finished, state) => continuation(finished), null);
		}

		public static LightTask ContinueWith(this LightTask task, Action<LightTask, object> continuation, object state)
		{
			return task.Then(continuation, state);
		}

		/// <summary>
		/// Waits for the task and gives its result; a faulted task throws its first error, a
		/// canceled one an OperationCanceledException.
		/// </summary>
		public static TResult GetResult<TResult>(this LightTask<TResult> task)
		{
			WorkTaskHelpers.WaitAndUnwrapException(task);
			return task.Result;
		}
	}
}
