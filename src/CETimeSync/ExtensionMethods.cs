/*
 * Looks up a dictionary key as an Option: a missing key, or a null stored value, yields Empty.
 */
using System;
using System.Collections.Generic;
using SymeVo.Phoenix.Core.Options;


namespace CETimeSync {
	internal static class ExtensionMethods {
		public static Option<TValue> opt<TKey, TValue>(this IDictionary<TKey, TValue> @this, TKey key) {
			if (@this == null) throw new ArgumentNullException("this");

			TValue v;
			if (@this.TryGetValue(key, out v)) 
				return v;

			return Option<TValue>.Empty;
		}
	}
}
