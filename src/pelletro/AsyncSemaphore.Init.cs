namespace pelletro
{
    using System;
    using System.Collections.Generic;

    sealed partial class AsyncSemaphore
    {
        /// <summary>
        /// A semaphore with initialCount slots free out of maxCount.
        /// </summary>
        public AsyncSemaphore(int initialCount, int maxCount)
        {
            currentCount = initialCount;
            this.maxCount = maxCount;
            waiters = new List<WorkTaskCompletionSource<object>>();
            cancelAction = cancelWaiter;
            registrationDisposer = disposeRegistration;
        }
    }
}
