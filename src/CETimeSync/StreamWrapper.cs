using pelletro;

namespace CETimeSync {
	/// <summary>
	/// A stream over another one: Close and Dispose run CloseCore once (FinishOnCloseStream sees to that), where
	/// a wrapper lets go of what it holds.
	/// </summary>
	internal abstract class StreamWrapper : FinishOnCloseStream {
		protected override void Finish() {
			CloseCore();
		}

		protected virtual void CloseCore() {
		}
	}
}
