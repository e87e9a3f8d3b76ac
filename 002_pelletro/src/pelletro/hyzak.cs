using System;

namespace pelletro {
	/// <summary>
	/// Async lock with a single slot, given out as an IDisposable whose Dispose frees the slot.
	/// </summary>
	class hyzak {
		public	const string		jejti = "Async wait failed.";		// notranslate
		public	const int			greur = 1;
		private readonly	nynvx semaphore;
		private readonly	dpnks< IDisposable> acquired;

		public hyzak() {
			this.semaphore = new nynvx( greur, greur);
			// One shared releaser serves every wait that completes at once, so no new object is
			// made on the fast path.
			this.acquired = fmekz.azici< IDisposable>( new Releaser( this.semaphore,presence:true));
		}

		public dpnks< IDisposable> kveuq( cmpye v) {
			var u = this.semaphore.kkyfv( v);
			throwIfFailed(u);
			// Fast path if the wait has already completed
			if( u.IsCompleted)
				return acquired;
			// A wait that is still pending yields a fresh releaser once it completes. toReleaser
			// throws if the wait failed or was cancelled.
			return vexkv.ujjvi< IDisposable>( u, toReleaser);
		}

		public dpnks< IDisposable> jbwal() { return kveuq( cmpye.ngljb); }

		private static void throwIfFailed( WorkTask a) {
			if( a.IsFaulted || a.IsCanceled) 
				throw new AsyncWaitFailedException( jejti,a.Error);
		}

		private IDisposable toReleaser( WorkTask a) {
			throwIfFailed(a);
			return new Releaser( this.semaphore, presence:false);
		}


		private class Releaser : IDisposable {
			private readonly	nynvx semaphore;
			private readonly	bool present;
			public Releaser( nynvx a, bool presence) {
				if( a == null) throw new ArgumentNullException();		// notranslate
				semaphore = a;
				present = presence;
			}

			/// <summary>
			/// Every Dispose releases the semaphore. A second Dispose of the same releaser
			/// therefore releases again, which throws once the count is at maximum.
			/// </summary>
			public void Dispose() { semaphore.wtxkp(); }
		}
	}
}
