using System;
using pelletro;

namespace LightTasks
{
	/// <summary>
	/// A task of the LightTask factory: a pelletro.WorkTask, seen through the status, error and
	/// continuation names the factory uses.
	/// </summary>
	internal class LightTask : WorkTask
	{
		public LightTask(Action action)
			: base(action)
		{
		}

		public LightTask(Action<object> action, object state)
			: base(action, state)
		{
		}

		internal LightTask(WorkTaskStatus status)
			: base(status)
		{
		}

		public new LightTaskStatus Status
		{
			get { return (LightTaskStatus)base.Status; }
		}

		/// <summary>
		/// The errors of a faulted task, else null.
		/// </summary>
		public AggregateException Exception
		{
			get { return Error; }
		}

		/// <summary>
		/// Runs the continuation on the pool once this task has finished, handing it this task.
		/// </summary>
		internal LightTask Then(Action<LightTask, object> continuation, object state)
		{
			if (continuation == null)
				throw new ArgumentNullException("continuation");
			LightTask task = new LightTask(s => continuation(this, s), state);
			AddContinuation(task);
			return task;
		}
	}

	/// <summary>
	/// A LightTask that gives a result.
	/// </summary>
	internal class LightTask<TResult> : LightTask
	{
		private static readonly Action<WorkTask, TResult> StoreResult = (task, result) => ((LightTask<TResult>)task).box.Value = result;
		private readonly ResultBox box;

		public LightTask(Func<TResult> function)
			: this(new ResultBox(function, null))
		{
		}

		public LightTask(Func<object, TResult> function, object state)
			: this(new ResultBox(null, function), state)
		{
		}

		internal LightTask(WorkTaskStatus status)
			: base(status)
		{
			box = new ResultBox(null, null);
		}

		private LightTask(ResultBox box)
			: base(box.Run)
		{
			this.box = box;
		}

		private LightTask(ResultBox box, object state)
			: base(box.RunWithState, state)
		{
			this.box = box;
		}

		/// <summary>
		/// Waits for the task; a faulted or canceled task throws its aggregate error.
		/// </summary>
		public TResult Result
		{
			get
			{
				Wait();
				return box.Value;
			}
		}

		internal bool TrySetResult(TResult result, bool throwOnInvalidTransition)
		{
			return TrySetStatus(WorkTaskStatus.RanToCompletion, StoreResult, null, null, result, throwOnInvalidTransition);
		}

		private sealed class ResultBox
		{
			private readonly Func<TResult> function;
			private readonly Func<object, TResult> stateFunction;
			public TResult Value;

			public ResultBox(Func<TResult> function, Func<object, TResult> stateFunction)
			{
				this.function = function;
				this.stateFunction = stateFunction;
			}

			public void Run()
			{
				Value = function();
			}

			public void RunWithState(object state)
			{
				Value = stateFunction(state);
			}
		}
	}

	/// <summary>
	/// The status of a LightTask, in the order of pelletro.WorkTaskStatus.
	/// </summary>
	internal enum LightTaskStatus
	{
		Created,
		WaitingForActivation,
		WaitingToRun,
		Running,
		RanToCompletion,
		Canceled,
		Faulted,
	}
}
