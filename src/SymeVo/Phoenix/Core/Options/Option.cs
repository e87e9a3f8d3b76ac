/*
 * Provides an optional-value type: Option<T> holds either one value or nothing, and Some<T> and
 * None are marker structs that turn into a present or an empty Option through implicit operators.
 * Callers test IsSome or IsEmpty, read with Peek, which throws when empty, or branch with Case,
 * which the combinators here build on. The Extensions class adds Select, Where, SelectMany, Bind
 * and Flatten so Options compose in C# query expressions, and an empty input to any of them gives
 * an empty result. The static Option class holds the display strings and factory helpers.
 */
using System;
using System.Collections.Generic;

namespace SymeVo.Phoenix.Core.Options
{
    internal abstract class Option
    {
        public const string NoneText = "<None>";

        public const string SomeText = "Some {0}";

        public const string OptionIsEmpty = "Optional is empty (none).";

        /// <summary>
        /// Rejects null with ArgumentNullException, unlike the implicit conversion from T, which
        /// turns null into Empty; the Some&lt;T&gt; result becomes an Option through the Some
        /// conversion operator.
        /// </summary>
        public static Option<T> Create<T>(T value)
        {
            if (value == null) throw new ArgumentNullException();

            return new Some<T>(value);
        }

        public static Option<T> Create<T>()
        {
            return Option<T>.Empty;
        }
    }

    /// <summary>
    /// The constructor rejects null, so for a reference type Value can throw only on a
    /// default(Some&lt;T&gt;), whose field was never set.
    /// </summary>
    internal struct Some<T>
    {
        const string Error = "Some is not initialized!";

        private readonly T _value;

        public Some(T value)
        {
            if (value == null) throw new ArgumentNullException("value");
            _value = value;
        }

        public T Value
        {
            get
            {
                if (_value == null)
                    throw new InvalidOperationException(Error);

                return _value;
            }
        }
    }

    internal struct None
    {
        public static readonly None Instance = new None();
    }

    internal struct Option<T>
    {
        [ThreadStatic]
        private static Option<T> _empty;

        [ThreadStatic]
        private bool _isSome;

        [ThreadStatic]
        private T _value;

        public bool IsEmpty { get { return !_isSome; } }

        public bool IsSome { get { return _isSome; } }

        public Option(T value)
        {
            _isSome = true;
            _value = value;
        }

        /// <summary>
        /// _empty is never assigned, so this is always the zero-initialized struct with _isSome
        /// false.
        /// </summary>
        public static Option<T> Empty { get { return _empty; } }

        public T Peek()
        {
            if (IsEmpty)
                throw new InvalidOperationException("Cannot peek from empty Option");

            return _value;
        }

        /// <summary>
        /// The fallback function runs only when this Option is empty; this is copied into self
        /// because a lambda inside a struct member cannot capture this.
        /// </summary>
        public Option<T> OrDefault(Func<Option<T>> function)
        {
            if (function == null) throw new ArgumentNullException("function");

            Option<T> self = this;
            return Case(t => self, function);
        }

        /// <summary>
        /// Unlike OrDefault, the alternative is evaluated by the caller before the call; a present
        /// value is wrapped again through the implicit conversion from T.
        /// </summary>
        public Option<T> Or(Option<T> option)
        {
            return IsEmpty ? option : _value;
        }

        public T DefaultIfEmpty(Func<T> function)
        {
            if (function == null) throw new ArgumentNullException("function");

            return Case(t => t, function);
        }

        public T ValueOrDefault(T @default)
        {
            return IsEmpty ? @default : _value;
        }

        /// <summary>
        /// Peek is reached only on the IsSome branch, so it cannot throw here.
        /// </summary>
        public TReturn Case<TReturn>(Func<T, TReturn> some, Func<TReturn> none)
        {
            if (some == null) throw new ArgumentNullException("some");
            if (none == null) throw new ArgumentNullException("none");

            return IsSome ? some(Peek()) : none();
        }

        public void Case(Action<T> some, Action none)
        {
            if (some == null) throw new ArgumentNullException("some");
            if (none == null) throw new ArgumentNullException("none");

            if (IsSome)
                some(Peek());
            else
                none();
        }

        #region Casting
        /// <summary>
        /// Maps null to Empty, so assigning a null string to an Option&lt;string&gt; gives an empty
        /// Option rather than a present null.
        /// </summary>
        public static implicit operator Option<T>(T value) {
            return value == null ? Empty : new Option<T>(value);
        }

        public static implicit operator Option<T>(Some<T> some) {
            return new Option<T>(some.Value);
        }
        
        public static implicit operator Option<T>(None none) {
            return Empty;
        }
        #endregion

        #region Equality
        public override int GetHashCode() {
            return IsSome ? EqualityComparer<T>.Default.GetHashCode(_value) : 0;
        }

        public static bool operator ==(Option<T> left, Option<T> right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Option<T> left, Option<T> right)
        {
            return !left.Equals(right);
        }
        public override bool Equals(object obj)
        {
            // The exact-type check means a boxed Option<int> never equals a boxed int, even when
            // the int matches the held value.
            if (obj == null || obj.GetType() != this.GetType())
                return false;

            return Equals((Option<T>)obj);
        }

        /// <summary>
        /// Two empty Options are equal whatever their stale _value; present values compare with
        /// EqualityComparer&lt;T&gt;.Default, matching GetHashCode.
        /// </summary>
        public bool Equals(Option<T> other) {
            if (IsEmpty && other.IsEmpty)
                return true;

            if (IsEmpty || other.IsEmpty)
                return false;

            return EqualityComparer<T>.Default.Equals(_value, other._value);
        }
        #endregion

        /// <summary>
        /// A present 5 prints as "Some 5"; an empty Option prints "&lt;None&gt;".
        /// </summary>
        public override string ToString() {
            return IsSome ? String.Format(Option.SomeText, Peek()) : Option.NoneText;
        }
    }

    internal static class Extensions
    {
        /// <summary>
        /// Select, Where and SelectMany follow the C# query pattern, so "from x in opt where ...
        /// select ..." works on Options.
        /// </summary>
        public static Option<TR> Select<TA1, TR>(this Option<TA1> @this,
            Func<TA1, TR> f)
        {
            if (f == null) throw new ArgumentNullException("f");

            return @this.Case(t => (Option<TR>)f(t), () => Option<TR>.Empty);
        }

        public static Option<TA> Where<TA>(this Option<TA> @this, Func<TA, bool> f)
        {
            if (f == null) throw new ArgumentNullException("f");

            return @this.Case(t => f(t) ? (Option<TA>)t : Option<TA>.Empty, () => Option<TA>.Empty);
        }

        /// <summary>
        /// Some(Some 3) becomes Some 3, while Some(Empty) and Empty both become Empty.
        /// </summary>
        public static Option<TR> Flatten<TR>(this Option<Option<TR>> optionOfOption)
        {
            return optionOfOption.Case(option => option, () => Option<TR>.Empty);
        }

        public static Option<TR> Bind<TA1, TR>(this Option<TA1> @this, Func<TA1, Option<TR>> f)
        {
            if (f == null) throw new ArgumentNullException("f");

            return @this.Case(f, () => Option<TR>.Empty);
        }

        public static Option<TR> SelectMany<TA1, TR>(this Option<TA1> @this, Func<TA1, Option<TR>> f)
        {
            return Bind(@this, f);
        }

        /// <summary>
        /// Used by the compiler for two from clauses: the result is present only when both the
        /// outer Option and k's Option are present.
        /// </summary>
        public static Option<TR2> SelectMany<TA1, TR1, TR2>(this Option<TA1> @this,
            Func<TA1, Option<TR1>> k, Func<TA1, TR1, TR2> s)
        {
            if (k == null) throw new ArgumentNullException("k");
            if (s == null) throw new ArgumentNullException("s");

            return @this.Case(t => k(t).Case(tr => new Option<TR2>(s(t, tr)), () => Option<TR2>.Empty),
                              () => Option<TR2>.Empty);
        }

        /// <summary>
        /// Yields zero or one element, and the check runs only when enumeration starts.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<T> AsEnumerable<T>(this Option<T> option)
        {
            if (option.IsSome)
                yield return option.Peek();
        }
    }
}
