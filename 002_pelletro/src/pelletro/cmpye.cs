namespace pelletro
{
    using System;

    /// <summary>
    /// Cancellation token: a view of one CancellationSource. The default token (ngljb) has no
    /// source, can never be canceled and registers nothing.
    /// </summary>
    internal struct cmpye
    {
        private readonly CancellationSource source;

        internal cmpye(CancellationSource source)
        {
            this.source = source;
        }

        public static cmpye ngljb
        {
            get { return default(cmpye); }
        }

        /// <summary>
        /// True once the source has been canceled.
        /// </summary>
        public bool expzw
        {
            get { return source != null && source.IsCancellationRequested; }
        }

        /// <summary>
        /// True when the token has a source, so it can be canceled at all.
        /// </summary>
        public bool yzeam
        {
            get { return source != null; }
        }

        /// <summary>
        /// Registers a callback run on cancellation (at once if already canceled); without a source
        /// it returns the default registration and the callback never runs.
        /// </summary>
        public CancellationRegistration tlckz(Action<object> callback, object state)
        {
            return source == null ? default(CancellationRegistration) : source.Register(callback, state);
        }

        public void vrycn()
        {
            if (expzw)
            {
                throw new yqulg();
            }
        }
    }
}
