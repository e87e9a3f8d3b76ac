using System;
using pelletro;

namespace LightTasks
{
	internal static class DelayedAction
	{
		/// <summary>
		/// Runs the action on a pool thread once the delay has passed; an exception it throws goes
		/// to onError. Disposing the result before then cancels the run.
		/// </summary>
		public static IDisposable Schedule(Action action, Action<Exception> onError, int millisecondsDelay)
		{
			return TimerScheduler.Schedule(state =>
			{
				try
				{
					action();
				}
				catch (Exception ex)
				{
					onError(ex);
				}
			}, null, millisecondsDelay);
		}
	}
}
