namespace pelletro
{
    using System;
    using System.Collections.Generic;

    sealed partial class nynvx
    {
        /// <summary>
        /// A semaphore with initialCount slots free out of maxCount.
        /// </summary>
        public nynvx(int initialCount, int maxCount)
        {
            currentCount = initialCount;
            this.maxCount = maxCount;
            waiters = new List<flkks<object>>();
            cancelAction = cancelWaiter;
            registrationDisposer = disposeRegistration;
        }
    }
}
