using System;
using System.Collections.Generic;

namespace pelletro
{
    /// <summary>
    /// Either of two values.
    /// </summary>
    /// <typeparam name="T0">Left Type</typeparam>
    /// <typeparam name="T1">Right Type</typeparam>
    internal class Either<T0, T1> : IEquatable<Either<T0, T1>>
    {
        #region Fields (5)
        const string LeftFormat = "Either Left - {0}";
        const string RightFormat = "Either Right - {0}";
        bool isLeft;
        T0 left;
        T1 right;
        #endregion Fields (5)

        #region Constructors (2) 

        /// <summary>
        /// Constructor
        /// </summary>
        public Either(T0 left)
        {
            // Refusing null means an instance always holds a non-null value on its chosen side.
            // The unused side holds its default.
            if (left == null)
            {
                throw new ArgumentNullException("left");
            }

            // Through the implicit conversions, a null of either type throws here instead of
            // producing an empty Either.
            Left = left;
            Right = default(T1);
            IsLeft = true;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Either(T1 right)
        {
            if (right == null)
            {
                throw new ArgumentNullException("right");
            }

            Right = right;
            Left = default(T0);
            IsLeft = false;
        }

        #endregion Constructors (2)

        #region Properties (4)

        /// <summary>
        /// True if the Left value is set.
        /// </summary>
        public bool IsLeft { get { return this.isLeft; } private set { this.isLeft = value; } }

        /// <summary>
        /// True if the Right value is set.
        /// </summary>
        public bool IsRight { get { return !this.IsLeft; } }

        /// <summary>
        /// Left Value
        /// </summary>
        public T0 Left { get { return this.left; } private set { this.left = value; } }

        /// <summary>
        /// Right Value
        /// </summary>
        public T1 Right { get { return this.right; } private set { this.right = value; } }

        #endregion Properties (4)

        #region Methods (12)

        #region Public Methods (10) 

        /// <summary>
        /// Returns true if the values are equal.
        /// </summary>
        public bool Equals(Either<T0, T1> other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // A left and a right never compare equal, even when the two payloads are themselves
            // equal.
            if (this.IsLeft)
            {
                if (other.IsLeft)
                {
                    return EqualityComparer<T0>.Default.Equals(this.Left, other.Left);
                }
                return false;
            }
            else
            {
                if (!other.IsLeft)
                {
                    return EqualityComparer<T1>.Default.Equals(this.Right, other.Right);
                }
                return false;
            }
        }

        /// <summary>
        /// Performs one of two operations depending on whether or not TLeft is set.
        /// </summary>
        public TR Match<TR>(Func<T0, TR> left, Func<T1, TR> right)
        {
            if (left == null)
            {
                throw new ArgumentNullException("left");
            }
            if (right == null)
            {
                throw new ArgumentNullException("right");
            }

            return this.IsLeft ? left(this.Left) : right(this.Right);
        }

        /// <summary>
        /// Performs one of two operations depending on whether or not TLeft is set.
        /// </summary>
        public void Do(Action<T0> left, Action<T1> right)
        {
            if (left == null)
            {
                throw new ArgumentNullException("left");
            }
            if (right == null)
            {
                throw new ArgumentNullException("right");
            }

            // The actions are wrapped into functions so that one Match call picks the branch. The
            // result of that call is thrown away.
            this.Match<VoidResult>(ActionHelpers.ToFunc<T0>(left), ActionHelpers.ToFunc<T1>(right));
        }

        /// <summary>
        /// Conversion From Left to Either
        /// </summary>
        public static implicit operator Either<T0, T1>(T0 left)
        {
            return new Either<T0, T1>(left);
        }

        /// <summary>
        /// Conversion from Right to Either
        /// </summary>
        public static implicit operator Either<T0, T1>(T1 right)
        {
            return new Either<T0, T1>(right);
        }

        /// <summary>
        /// Returns true if equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // The exact runtime type must match, so an instance of a subclass is never equal to a
            // base instance.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }
            return this.Equals((Either<T0, T1>)obj);
        }

        /// <summary>
        /// Returns the hash code of the value that is set.
        /// </summary>
        public override int GetHashCode()
        {
            // The type's hash is mixed in so that values of different Either instantiations tend
            // to spread apart.
            int val = this.GetType().GetHashCode();
            return this.IsLeft ? ((val * 397) ^ EqualityComparer<T0>.Default.GetHashCode(this.Left)) : ((val * 397) ^ EqualityComparer<T1>.Default.GetHashCode(this.Right));
        }

        /// <summary>
        /// Returns true if equal.
        /// </summary>
        public static bool operator ==(Either<T0, T1> first, Either<T0, T1> second)
        {
            // This calls object.Equals(object, object), which handles nulls and then calls the
            // overridden Equals. Using == on the operands here would recurse.
            return Equals(first, second);
        }

        /// <summary>
        /// Returns true if not equal.
        /// </summary>
        public static bool operator !=(Either<T0, T1> first, Either<T0, T1> second)
        {
            return !Equals(first, second);
        }

        /// <summary>
        /// To String.
        /// </summary>
        public override string ToString()
        {
            return this.Match(left: new Func<T0, string>(this.FormatLeft), right: new Func<T1, string>(this.FormatRight));
        }
        #endregion Public Methods (10) 

        #region Private Methods (2) 

        string FormatLeft(T0 value)
        {
            // Formats the stored Left field rather than the parameter. Both are the same value
            // when called from ToString through Match.
            return TextHelper.Format(LeftFormat, new object[] { this.Left });
        }

        string FormatRight(T1 value)
        {
            return TextHelper.Format(RightFormat, new object[] { this.Right });
        }

        #endregion Private Methods (2) 

        #endregion Methods (12)

    }
}
