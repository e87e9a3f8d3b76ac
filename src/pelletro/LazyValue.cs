namespace pelletro
{
    using System;

    /// <summary>
    /// A value made on first use by the given factory, once, even when several threads ask at once.
    /// </summary>
    internal class LazyValue<T> : Lazy<T>
    {
        public LazyValue(Func<T> valueFactory)
            : base(valueFactory)
        {
        }

        public T rvqzd
        {
            get { return Value; }
        }
    }
}
