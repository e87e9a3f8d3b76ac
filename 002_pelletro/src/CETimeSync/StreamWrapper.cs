using pelletro;

namespace CETimeSync {
	/// <summary>
	/// A stream over another one: Close and Dispose run CloseCore once (xjaqn sees to that), where
	/// a wrapper lets go of what it holds.
	/// </summary>
	internal abstract class StreamWrapper : xjaqn {
		protected override void acqbt() {
			CloseCore();
		}

		protected virtual void CloseCore() {
		}
	}
}
