using System.Collections.Generic;
using System.Linq;

namespace pelletro
{
    /// <summary>
    /// Bring Variable
    /// </summary>
    static class SingleItemExtensions
    {
        /// <summary>
        /// Conversion from value-type to a enumerate context.
        /// </summary>
        public static IEnumerable<TInput> ToEnumerable<TInput>(this TInput input)
        {
            // Iterator method: the sequence always has exactly one element, a null input included,
            // and nothing runs until enumeration begins.
            yield return input;
            yield break;
        }
    }
}
