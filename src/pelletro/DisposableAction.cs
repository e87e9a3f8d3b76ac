/*
 * Runs a given action when disposed, at most once even if Dispose is called repeatedly or from
 * several threads.
 */
using System;
using System.Threading;

namespace pelletro {
    internal class DisposableAction : IDisposable {
        private Action disposeAction;

        public DisposableAction(Action disposeAction) {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            if (disposeAction == null) {
                throw new ArgumentNullException("disposeAction");
            }

            this.disposeAction = disposeAction;
        }

        public void Dispose() {
            // The atomic swap to null lets only the first caller take the action; later calls get
            // null.
            Action action = Interlocked.Exchange<Action>(ref disposeAction, null);
            if (action != null) {
                action();
            }
        }
    }
}
