using System;
using System.Threading;

namespace pelletro
{
    /// <summary>
    /// A atomic object wrapper
    /// </summary>
    internal class AtomicReference<T>
        where T : class
    {
        /// <summary>
        /// The generic object initialized by default
        /// </summary>
        private T value;

        /// <summary>
        /// Initializes a new instance of the <see cref="AtomicReference{T}"/> class.
        /// </summary>
        public AtomicReference()
        {
            // default(T) is null here because T is constrained to reference types.
            this.value = default(T);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AtomicReference{T}"/> class.
        /// </summary>
        /// <param name="value">The value that the object is to be initialized
        /// to.</param>
        public AtomicReference(T value)
        {
            this.value = value;
        }

        /// <summary>
        /// Gets the current value
        /// </summary>
        public T Value
        {
            get
            {
                return this.value;
            }
        }


        /// <summary>
        /// Atomically sets to the given value and returns the previous value.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        /// <returns>The original value.</returns>
        public T GetAndSet(T newValue)
        {
            T comparand;
            // Seed the comparand with a plain read; the loop retries until no other thread swapped
            // the value between the read and the exchange.
            T actualValue = this.value;

            do
            {
                comparand = actualValue;
                // CompareExchange returns what was stored before the call, whether or not the swap
                // happened.
                actualValue = Interlocked.CompareExchange(ref this.value, newValue, comparand);
            }
            while (!ReferenceEquals(actualValue, comparand));

            // After a successful exchange actualValue equals the comparand, so this is the value
            // that was replaced.
            return actualValue;
        }

        /// <summary>
        /// Atomically sets the encapsulated value to <paramref
        /// name="newValue"/> if the encapsulated value has not changed
        /// since it was read.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        /// <returns>True if the encapsulated value was set to <paramref
        /// name="newValue" />.</returns>
        /// <remarks>
        /// This is an atomic operation.
        /// </remarks>
        public bool CompareAndSet(T newValue)
        {
            T comparand;
            T actualValue;

            // A single attempt with no retry. It fails only if another thread changed the value
            // between this read and the exchange.
            comparand = this.value;
            actualValue = Interlocked.CompareExchange(ref this.value, newValue, comparand);

            return ReferenceEquals(comparand, actualValue);
        }

        /// <summary>
        /// Atomically sets the encapsulated value to <paramref
        /// name="newValue"/> if the <paramref name="condition"/> function
        /// accepts the encapsulated value and the encapsulated value has
        /// not changed since it was read.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        /// <param name="condition">Method that receives the encapsulated
        /// value and <paramref name="newValue"/>.</param>
        /// <returns>True if the encapsulated value was set to <paramref
        /// name="newValue" />.</returns>
        public bool CompareAndSet(T newValue, Func<T, T, bool> condition)
        {
            T comparand;
            T actualValue;

            comparand = this.value;
            // The condition sees the snapshot read just above. If the value changes afterwards,
            // the exchange fails instead of storing newValue.
            if (!condition(comparand, newValue))
            {
                return false;
            }

            actualValue = Interlocked.CompareExchange(ref this.value, newValue, comparand);

            // True only when the slot still held the snapshot that the condition approved.
            return ReferenceEquals(comparand, actualValue);
        }

        /// <summary>
        /// Implicitly converts an <see cref="AtomicReference{T}"/> object to
        /// a the underlying value.
        /// </summary>
        /// <param name="atomic">The atomic object.</param>
        /// <returns>The value.</returns>
        public static implicit operator T(AtomicReference<T> atomic)
        {
            // Converting a null wrapper yields null rather than throwing.
            if (atomic == null)
            {
                return null;
            }

            return atomic.Value;
        }
    }
}
