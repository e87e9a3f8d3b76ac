namespace pelletro
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Typed views of untyped collections.
    /// </summary>
    internal static class midhr
    {
        /// <summary>
        /// Each item of the source cast to T, read through the untyped enumerator (so a collection
        /// may hand this to its own typed GetEnumerator).
        /// </summary>
        internal static IEnumerable<T> barcs<T>(IEnumerable source)
        {
            foreach (object item in source)
                yield return (T)item;
        }
    }
}
