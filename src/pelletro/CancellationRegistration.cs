/*
 * A value-type handle that pairs a cancellation callback with the CancellationSource it was
 * registered on. Each instance takes a process-wide id from a shared counter. Equality compares
 * that id together with the source, so copies of one registration compare equal. Invoke runs
 * whichever callback form was supplied, and Dispose passes the handle back to its source's
 * Unregister.
 */
using System;

namespace pelletro
{
    internal struct CancellationRegistration : IDisposable, IEquatable<CancellationRegistration>
    {
        /// <summary>
        /// Shared by all instances and set to 1 by the static constructor, so the first id handed
        /// out is 2 and a default instance's id of 0 matches no constructed one.
        /// </summary>
        private static int nextId;
        [vxpoz]
        private CancellationSource source;
        [vxpoz]
        private object state;
        [vxpoz]
        private Action action;
        [vxpoz]
        private Action<object> stateAction;
        [vxpoz]
        private int id;

        internal CancellationRegistration(Action action, CancellationSource cts)
        {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            this.stateAction = (Action<object>)null;
            this.action = action;
            this.state = (object)null;
            // Interlocked keeps ids distinct when registrations are created on several threads at
            // once.
            this.id = System.Threading.Interlocked.Increment(ref CancellationRegistration.nextId);
            this.source = cts;
        }

        internal CancellationRegistration(Action<object> stateAction, object state, CancellationSource cts)
        {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            this.action = (Action)null;
            this.stateAction = stateAction;
            this.state = state;
            this.id = System.Threading.Interlocked.Increment(ref CancellationRegistration.nextId);
            this.source = cts;
        }

        /// <summary>
        /// Each constructor sets exactly one of action and stateAction. A default instance has both
        /// null and fails here with NullReferenceException.
        /// </summary>
        internal void Invoke()
        {
            if (this.action != null)
                this.action();
            else
                this.stateAction(this.state);
        }

        public void Dispose()
        {
            // A default instance has no source, so disposing it does nothing.
            if (this.source == null)
                return;
            this.source.Unregister(this);
        }

        public bool Equals(CancellationRegistration other)
        {
            return this.id == other.id && object.Equals((object)this.source, (object)other.source);
        }

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals((object)null, obj))
                return false;
            return obj is CancellationRegistration && this.Equals((CancellationRegistration)obj);
        }

        public override int GetHashCode()
        {
            // The id is multiplied by 397 before the XOR with the source hash. For example, id 2
            // gives 794 ^ the source hash, and a null source contributes 0.
            return this.id * 397 ^ (this.source == null ? 0 : this.source.GetHashCode());
        }

        public static bool operator ==(CancellationRegistration left, CancellationRegistration right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(CancellationRegistration left, CancellationRegistration right)
        {
            return !left.Equals(right);
        }

        static CancellationRegistration()
        {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            CancellationRegistration.nextId = 1;
        }
    }
}
