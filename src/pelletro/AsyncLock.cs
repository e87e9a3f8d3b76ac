/*
 * Gives asynchronous code one-at-a-time access: LockAsync waits on a one-slot AsyncSemaphore and
 * yields an IDisposable whose Dispose releases that slot, so the caller holds the lock until it
 * disposes the result.
 */
using System;

namespace pelletro {
	class AsyncLock {
		public	const string		WaitFailedMessage = "Async wait failed.";		// notranslate
		public	const int			SlotCount = 1;
		private readonly	AsyncSemaphore semaphore;
		/// <summary>
		/// Cached completed task returned whenever the wait finishes at once, so every fast-path
		/// acquisition shares one releaser.
		/// </summary>
		private readonly	WorkTask< IDisposable> acquired;

		public AsyncLock() {
			this.semaphore = new AsyncSemaphore( SlotCount, SlotCount);
			this.acquired = WorkTaskCombinators.FromResult< IDisposable>( new Releaser( this.semaphore,presence:true));
		}

		public WorkTask< IDisposable> LockAsync( WorkCancellationToken v) {
			var u = this.semaphore.WaitAsync( v);
			// Catches a wait that has already faulted or been canceled before any result is handed
			// out.
			throwIfFailed(u);
			// Fast path if the wait has already completed
			if( u.IsCompleted)
				return acquired;
			// Otherwise the releaser is made only once the wait completes, and toReleaser turns a
			// late cancel or fault into AsyncWaitFailedException.
			return WorkTaskHelpers.ContinueWith< IDisposable>( u, toReleaser);
		}

		public WorkTask< IDisposable> LockAsync() { return LockAsync( WorkCancellationToken.None); }

		private static void throwIfFailed( WorkTask a) {
			if( a.IsFaulted || a.IsCanceled) 
				throw new AsyncWaitFailedException( WaitFailedMessage,a.Error);
		}

		private IDisposable toReleaser( WorkTask a) {
			throwIfFailed(a);
			return new Releaser( this.semaphore, presence:false);
		}


		private class Releaser : IDisposable {
			private readonly	AsyncSemaphore semaphore;
			private readonly	bool present;
			public Releaser( AsyncSemaphore a, bool presence) {
				if( a == null) throw new ArgumentNullException();		// notranslate
				semaphore = a;
				present = presence;
			}

			/// <summary>
			/// Releases on every call, so each releaser must be disposed exactly once per
			/// acquisition.
			/// </summary>
			public void Dispose() { semaphore.Release(); }
		}
	}
}
