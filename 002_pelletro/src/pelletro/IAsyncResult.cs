using System;
using System.Threading;

namespace pelletro {
	static class achat {
		public static TR mjore<TR>( IAsyncResult a) {
			if( a == null)
				throw new ArgumentNullException( "asyncResult"); 		// notranslate
			var task = a as iazeb;
			// Unwraps iazeb to reach the inner task; otherwise a itself must be a dpnks<TR>, or
			// the cast throws.
			dpnks<TR> dAB = task == null ? (dpnks<TR>) a : (dpnks<TR>) task.sdhba;
			vexkv.csxcx( dAB);
			return dAB.rdlze;
		}

		public static void ehhhq( IAsyncResult a) {
			if( a == null)
				throw new ArgumentNullException( "asyncResult"); 		// notranslate
			var task = a as iazeb;
			var dAB = task == null ? (WorkTask) a : task.sdhba;
			vexkv.csxcx( dAB);
		}

		public static IAsyncResult vkcxs( AsyncCallback callback,object yi,WorkTask dAB) {
			AsyncCallback glx = callback;
			// The wrapper is used only when a state object is given, so AsyncState reports that
			// state; otherwise the task itself is returned.
			IAsyncResult a = yi != null ? (IAsyncResult) new iazeb( dAB,yi) : dAB;
			if( glx != null)
				vexkv.zhfgj( dAB, ac => glx( a));
			return a;
		}
	}

	class iazeb : IAsyncResult {
		private readonly IAsyncResult inner;
		private readonly WorkTask task;
		private readonly object state;
		public iazeb( WorkTask task, object state) {
			if( task == null)
				throw new ArgumentNullException( "task"); 		// notranslate
			this.task = task;
			this.state = state;
			inner = task;
		}
		public bool IsCompleted { get { return inner.IsCompleted; } }
		public System.Threading.WaitHandle AsyncWaitHandle { get { return inner.AsyncWaitHandle; } }
		public object AsyncState { get { return state; } }
		public bool CompletedSynchronously { get { return inner.CompletedSynchronously; } }
		public WorkTask sdhba { get { return task; } }
	}
}
