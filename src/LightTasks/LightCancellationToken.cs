using System;
using pelletro;

namespace LightTasks
{
	/// <summary>
	/// The cancellation token the LightTask factory takes: a pelletro.WorkCancellationToken. The default token can
	/// never be canceled.
	/// </summary>
	internal struct LightCancellationToken
	{
		private readonly WorkCancellationToken token;

		public bool IsCancellationRequested
		{
			get { return token.IsCancellationRequested; }
		}

		/// <summary>
		/// The callback runs on cancellation, or at once when the token is already canceled.
		/// </summary>
		public CancellationRegistration Register(Action<object> callback, object state)
		{
			return token.Register(callback, state);
		}
	}
}
