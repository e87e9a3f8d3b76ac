using System;
using System.Threading;

namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Timers of the library.
	/// </summary>
	internal static class CryptoHelper2
	{
		/// <summary>
		/// Starts a timer that calls back every period milliseconds, the first time after one
		/// period; disposing the result stops it.
		/// </summary>
		internal static IDisposable CreateCryptoTimer(TimerCallback callback, object state, int periodInMilliseconds)
		{
			return new Timer(callback, state, periodInMilliseconds, periodInMilliseconds);
		}
	}
}
