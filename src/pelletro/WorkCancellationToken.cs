namespace pelletro
{
    using System;

    /// <summary>
    /// Cancellation token: a view of one CancellationSource. The default token (None) has no
    /// source, can never be canceled and registers nothing.
    /// </summary>
    internal struct WorkCancellationToken
    {
        private readonly CancellationSource source;

        internal WorkCancellationToken(CancellationSource source)
        {
            this.source = source;
        }

        public static WorkCancellationToken None
        {
            get { return default(WorkCancellationToken); }
        }

        /// <summary>
        /// True once the source has been canceled.
        /// </summary>
        public bool IsCancellationRequested
        {
            get { return source != null && source.IsCancellationRequested; }
        }

        /// <summary>
        /// True when the token has a source, so it can be canceled at all.
        /// </summary>
        public bool CanBeCanceled
        {
            get { return source != null; }
        }

        /// <summary>
        /// Registers a callback run on cancellation (at once if already canceled); without a source
        /// it returns the default registration and the callback never runs.
        /// </summary>
        public CancellationRegistration Register(Action<object> callback, object state)
        {
            return source == null ? default(CancellationRegistration) : source.Register(callback, state);
        }

        public void ThrowIfCancellationRequested()
        {
            if (IsCancellationRequested)
            {
                throw new yqulg();
            }
        }
    }
}
