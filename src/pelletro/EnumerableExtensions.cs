/*
 * Adds two LINQ-style helpers for sequences. ZipWith pairs two sequences element by element, and
 * Prepend yields one item before a sequence.
 */
using System;
using System.Collections.Generic;

namespace pelletro
{
	internal static class EnumerableExtensions
	{
		/// <summary>
		/// This is an iterator method, so the null checks below run only when enumeration starts,
		/// not when ZipWith is called.
		/// </summary>
		public static IEnumerable<TResult> ZipWith<TFirst, TSecond, TResult>(this IEnumerable<TFirst> first, IEnumerable<TSecond> second, Func<TFirst, TSecond, TResult> resultSelector)
		{
			if (first == null)
				throw new ArgumentNullException("first");
			if (second == null)
				throw new ArgumentNullException("second");
			if (resultSelector == null)
				throw new ArgumentNullException("resultSelector");

			using (IEnumerator<TFirst> firstEnumerator = first.GetEnumerator())
			using (IEnumerator<TSecond> secondEnumerator = second.GetEnumerator())
			{
				// Stops at the shorter sequence. For 3 and 5 items, 3 results are produced. When
				// first runs out, second is not advanced again.
				while (firstEnumerator.MoveNext() && secondEnumerator.MoveNext())
					yield return resultSelector(firstEnumerator.Current, secondEnumerator.Current);
			}
		}

		/// <summary>
		/// The sequence with first put in front of it.
		/// </summary>
		public static IEnumerable<T> Prepend<T>(this IEnumerable<T> source, T first)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			// Splitting off the iterator makes the null check run immediately at call time instead
			// of being deferred to the first MoveNext.
			return PrependCore(source, first);
		}

		private static IEnumerable<T> PrependCore<T>(IEnumerable<T> source, T first)
		{
			yield return first;
			foreach (T item in source)
				yield return item;
		}
	}
}
