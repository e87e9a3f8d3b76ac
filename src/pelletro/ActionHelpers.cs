namespace pelletro
{
    using System;

    /// <summary>
    /// Helpers that run actions or turn them into functions.
    /// </summary>
    internal static class ActionHelpers
    {
        /// <summary>
        /// Runs the action on the calling thread; an exception it throws reaches the caller.
        /// </summary>
        public static void Run(Action action)
        {
            action();
        }

        /// <summary>
        /// Wraps an action as a function that runs it and returns the empty result.
        /// </summary>
        public static Func<T, VoidResult> ToFunc<T>(Action<T> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            return value =>
            {
                action(value);
                return VoidResult.Value;
            };
        }
    }
}
