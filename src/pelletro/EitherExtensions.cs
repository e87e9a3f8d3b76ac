/*
 * Extension methods that transform an Either through Match, treating the right side as the value
 * that moves on and carrying a left value through unchanged. Because Select and SelectMany have
 * the shape that query syntax expects, a chain of from clauses calls no more functions once a left
 * value appears.
 */
using System;

namespace pelletro
{
    /// <summary>
    /// Either Extensions
    /// </summary>
    static class EitherExtensions
    {
        /// <summary>
        /// Maps the right side of either using the function provided.
        /// </summary>
        public static Either<TL, TRR> Select<TL, TR, TRR>(this Either<TL, TR> either, Func<TR, TRR> rightFunc)
        {
            if (either == null)
            {
                throw new ArgumentNullException("either");
            }
            if (rightFunc == null)
            {
                throw new ArgumentNullException("rightFunc");
            }
            // A left value is rewrapped into the new Either type through the implicit conversion.
            // Only a right value reaches rightFunc, and a null result from it makes the Either
            // constructor throw ArgumentNullException.
            return either.Match(left: (TL leftValue) => (Either<TL, TRR>)leftValue, right: (TR rightValue) => (Either<TL, TRR>)rightFunc(rightValue));
        }

        /// <summary>
        /// Maps either value using the function provided.
        /// </summary>
        public static Either<TRL, TRR> Map<TL, TR, TRL, TRR>(this Either<TL, TR> either, Func<TL, TRL> leftFunc, Func<TR, TRR> rightFunc)
        {
            if (either == null)
            {
                throw new ArgumentNullException("either");
            }
            if (leftFunc == null)
            {
                throw new ArgumentNullException("leftFunc");
            }
            if (rightFunc == null)
            {
                throw new ArgumentNullException("rightFunc");
            }
            // Both sides change type here, so each branch builds a new Either directly from its
            // own function's result.
            return either.Match(left: (TL leftValue) => new Either<TRL, TRR>(leftFunc(leftValue)), right: (TR rightValue) => new Either<TRL, TRR>(rightFunc(rightValue)));
        }

        /// <summary>
        /// Flat maps the right side of either.
        /// </summary>
        public static Either<TL, TRR> Bind<TL, TR, TRR>(this Either<TL, TR> either, Func<TR, Either<TL, TRR>> rightFunc)
        {
            if (either == null)
            {
                throw new ArgumentNullException("either");
            }
            if (rightFunc == null)
            {
                throw new ArgumentNullException("rightFunc");
            }
            // rightFunc already returns the target Either type, so it goes straight to Match with
            // no wrapping, and any left it returns becomes the outcome.
            return either.Match(left: (TL leftValue) => (Either<TL, TRR>)leftValue, right: rightFunc);
        }

        /// <summary>
        /// Flat maps the right side of either.
        /// </summary>
        public static Either<TL, TRR> SelectMany<TL, TR, TRR>(this Either<TL, TR> either, Func<TR, Either<TL, TRR>> rightFunc)
        {
            // The argument checks are left to Bind, which throws for a null either or rightFunc.
            return either.Bind(rightFunc);
        }

        /// <summary>
        /// Maps the r-value to a new value and then flat maps it.
        /// </summary>
        public static Either<TL, TRRR> SelectMany<TL, TR, TRR, TRRR>(this Either<TL, TR> either, Func<TR, Either<TL, TRR>> rightFunc, Func<TR, TRR, TRRR> rightRightFunc)
        {
            if (either == null)
            {
                throw new ArgumentNullException("either");
            }
            if (rightFunc == null)
            {
                throw new ArgumentNullException("rightFunc");
            }
            if (rightRightFunc == null)
            {
                throw new ArgumentNullException("rightRightFunc");
            }
            // Reading either.Right inside the second step is sound, because that lambda runs only
            // when the first Bind gave a right, and that requires either itself to be right.
            // Example: right 2, a rightFunc giving right 3 and a selector that adds them yield
            // right 5.
            return either.Bind(rightFunc).Bind((TRR rightRightValue) => new Either<TL, TRRR>(rightRightFunc(either.Right, rightRightValue)));
        }
    }
}
