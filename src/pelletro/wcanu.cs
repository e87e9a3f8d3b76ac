namespace pelletro
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The errors of a faulted task, gathered in one exception.
    /// </summary>
    internal class wcanu : AggregateException
    {
        public wcanu(IEnumerable<Exception> innerExceptions)
            : base(innerExceptions)
        {
        }

        public wcanu(params Exception[] innerExceptions)
            : base(innerExceptions)
        {
        }
    }
}
