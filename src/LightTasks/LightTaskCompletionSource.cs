using System;
using System.Collections.Generic;
using pelletro;

namespace LightTasks
{
	/// <summary>
	/// Makes a LightTask that finishes only when told to. The Set methods throw when the task has
	/// already finished; the TrySet ones report whether this call finished it.
	/// </summary>
	internal class LightTaskCompletionSource<TResult>
	{
		private readonly LightTask<TResult> task = new LightTask<TResult>(WorkTaskStatus.WaitingForActivation);

		public LightTask<TResult> Task
		{
			get { return task; }
		}

		public void SetResult(TResult result)
		{
			task.TrySetResult(result, true);
		}

		public bool TrySetResult(TResult result)
		{
			return task.TrySetResult(result, false);
		}

		public void SetException(Exception exception)
		{
			task.TrySetException(exception, true);
		}

		public void SetExceptions(IEnumerable<Exception> exceptions)
		{
			task.TrySetExceptions(exceptions, true);
		}

		public void SetCanceled()
		{
			task.TrySetCanceled(true);
		}

		public bool TrySetCanceled()
		{
			return task.TrySetCanceled(false);
		}
	}
}
