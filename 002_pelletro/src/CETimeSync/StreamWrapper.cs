using System.IO;

namespace CETimeSync {
	/// <summary>
	/// A stream over another one: Close and Dispose run CloseCore once, where a wrapper lets go
	/// of what it holds.
	/// </summary>
	internal abstract class StreamWrapper : Stream {
		bool closed;

		protected override void Dispose(bool disposing) {
			if (disposing && !closed) {
				closed = true;
				CloseCore();
			}
			base.Dispose(disposing);
		}

		protected virtual void CloseCore() {
		}
	}
}
