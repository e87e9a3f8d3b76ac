/*
 * Thrown by AsyncLock when a semaphore wait faults or is canceled, keeping the task's error.
 */
using System;

namespace pelletro {
	class AsyncWaitFailedException : Exception {
		public AsyncWaitFailedException() : base() { }
		public AsyncWaitFailedException( string message) : base( message) { }
		public AsyncWaitFailedException( string message, Exception innerException) : base( message, innerException) { }
	}
}
