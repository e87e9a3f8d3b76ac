using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics.Contracts;

namespace pelletro {
	sealed partial class AsyncSemaphore : IDisposable {
		private readonly int maxCount;
		private readonly	List< WorkTaskCompletionSource<object>> waiters;
		private readonly	Action<object> cancelAction;
		private readonly	Action< WorkTask,object> registrationDisposer;
		private int currentCount;
		private bool disposed;

		public int CurrentCount {
			get {
				checkDisposed();
				return currentCount;
			}
		}
		public int MaxCount {
			get {
				checkDisposed();
				return maxCount;
			}
		}

		public int WaiterCount {
			get {
				checkDisposed();
				lock( waiters) {
					return waiters.Count;
				}
			}
		}

		public void Dispose() {
			if( disposed) return;
			lock( waiters) {
				// Every pending waiter is completed through TrySetCanceled before the object is marked
				// disposed.
				while( waiters.Count > 0) {
					var xhj = waiters[0];
					waiters.RemoveAt(0);
					xhj.TrySetCanceled();
				}
			}
			disposed = true;
		}


		public WorkTask WaitAsync() { return this.WaitAsync( WorkCancellationToken.None); }

		public WorkTask WaitAsync( WorkCancellationToken v) {
			checkDisposed();
			v.ThrowIfCancellationRequested();
			WorkTaskCompletionSource<object> p;
			CancellationRegistration q;
			WorkTask< object> t;
			WorkTask a;
			lock( waiters) {
				// If the count is positive, decrement it
				//  and let the caller continue without blocking.
				if( currentCount > 0) {
					--currentCount;
					a = WorkTaskCombinators.CompletedTask;
				} else {
					p = new WorkTaskCompletionSource<object>();
					q = v.Register( cancelAction, p);
					// Create a task representing the asynchronous wait and add it to the queue of pending waiters.
					waiters.Add(p);
					t = p.Task;
					// The cancel registration is disposed when the wait task finishes, whichever
					// way it ends.
					WorkTaskHelpers.ContinueWith( t, registrationDisposer, q);
					a = t;
				}
			}
			return a;
		}
		public void Release() {
			checkDisposed();
			lock( waiters) {
				// If we've already reached the max limit, throw.
				if( currentCount == maxCount)
					throw new SemaphoreFullException();
				// If there are async waiters, release one.  No need to change the count, as we're just handing
				//  the slot over to the waiter.
				if( waiters.Count > 0) {
					var xhj = waiters[0];
					waiters.RemoveAt(0);
					xhj.TrySetResult(null);
					return;
				}
				// Otherwise, increment
				++currentCount;
			}
		}

		public override string ToString() {
			this.checkDisposed();
			return TextHelper.Format( "Wait={0}, Max={1}, Waiters={2}", new object[] { this.CurrentCount, this.MaxCount, this.WaiterCount });		// notranslate
		}

		private void cancelWaiter( object yj) {
			var t = (WorkTaskCompletionSource<object>) yj;
			try {
				lock( this.waiters) {
					this.waiters.Remove(t);
				}
			} finally {
				// The waiter is completed even if removal throws, so it is never left pending.
				t.TrySetCanceled();
			}
		}

		private void checkDisposed() {
			if( this.disposed) throw new ObjectDisposedException( "SemaphoreSlim");		// notranslate
		}

		private static void disposeRegistration( WorkTask a, object b) {
			((CancellationRegistration) b).Dispose();
		}
	}
}
