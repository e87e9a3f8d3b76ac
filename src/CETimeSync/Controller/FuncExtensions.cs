/*
 * Combinator helpers over delegates and tasks: partial application, short-circuit boolean
 * composition, memoization, null-fallback chaining and exception capture. Most methods check their
 * delegate arguments eagerly and return a new delegate, so the work happens only when that
 * delegate is invoked; the finallyWith and comap overloads and pipelineWith(f, a1) run at once
 * instead. Null-fallback chaining goes through pipelineOrElse, which tries delegates in order
 * until one yields non-null. The default error handlers pass every caught exception to
 * defaultOnException, which does nothing with it, so those overloads yield default values or
 * completed tasks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SymeVo.Phoenix.Core.Options;

namespace CETimeSync.Controller
{
    static class FuncExtensions
    {
        /// <summary>
        /// Shared delegate that returns an already-completed task, for callers that need a
        /// Func&lt;Task&gt; that does nothing.
        /// </summary>
        public static readonly Func<Task> noop = () => Task.CompletedTask;

        /// <summary>
        /// Returns a delegate that calls f and, only if f returns null, tries fs in order, stopping
        /// at the first non-null result. For example, if f returns null, fs[0] returns null and
        /// fs[1] returns "x", the result is "x" and any fs[2] is never called.
        /// </summary>
        public static Func<TR> pipelineWith<TR>(this Func<TR> f, params Func<TR>[] fs)
            where TR : class
        {
            if (f == null)
                throw new ArgumentNullException("f");
            if(fs == null)
                throw new ArgumentNullException("fs");

            // Computed once when the delegate is built; with no fallbacks, a null from f is
            // returned as null.
            bool any = fs.Length > 0;

            return () =>
            {
                var res = f();

                if (res == null)
                {
                    if (!any)
                        return default(TR);

                    // fs[0] becomes the head and the rest become its fallbacks, so the remaining
                    // chain reuses pipelineOrElseWith.
                    res = fs[0].pipelineOrElseWith(fs.Skip(1)).Invoke();
                }

                return res;
            };
        }

        /// <summary>
        /// Single-argument form: the argument passed to the returned delegate is bound to f and to
        /// every fallback through map, and then the same null-fallback chain runs. Unlike the
        /// parameterless form, an empty fs needs no special case here.
        /// </summary>
        public static Func<TA1, TR> pipelineWith<TA1, TR>(this Func<TA1, TR> f, params Func<TA1, TR>[] fs)
            where TR : class
        {
            if (f == null)
                throw new ArgumentNullException("f");
            if (fs == null)
                throw new ArgumentNullException("fs");

            return a1 => f.map(a1).pipelineOrElseWith(fs.Select(g => g.map(a1))).Invoke();
        }

        // replacement for the pseudo-monoid operator
        // sometime you'd like to write
        // SomeMethod() ?? OtherMethod()
        // but you can't when each of those methods
        // has the overhead of a side effect
        public static Func<TR> pipelineOrElseWith<TR>(
            this Func<TR> f,
            System.Collections.Generic.IEnumerable<Func<TR>> fs)
            where TR : class
        {
            if (f == null)
                throw new ArgumentNullException("f");
            if(fs == null)
                throw new ArgumentNullException("fs");

            return () =>
            {
                var res = f();

                // fs is turned into an array only when f returns null, so a lazy sequence is
                // enumerated afresh on each such call and not at all otherwise.
                if (res == null)
                    res = pipelineOrElse(Enumerable.ToArray(fs));

                return res;
            };
        }

        /// <summary>
        /// Returns a delegate that runs f on its first call and hands back the stored result on
        /// every later call, including a stored null or default value. If f throws, nothing is
        /// stored, so the next call runs f again.
        /// </summary>
        public static Func<T> memoize<T>(this Func<T> f)
        {
            if (f == null)
                throw new ArgumentNullException("f1");

            // Both locals are captured by the closure, so each call to memoize gets its own cache,
            // shared by every invocation of the delegate it returns.
            bool hasValue = false;
            T value = default(T);

            return () =>
            {
                if (hasValue)
                    return value;

                var result = f();
                value = result;
                hasValue = true;
                return result;
            };
        }

        /// <summary>
        /// Per-argument memoization keyed by the argument value. If two callers miss the same key
        /// at once, f can run for both of them.
        /// </summary>
        public static Func<TA1,TR> memoize<TR,TA1>(this Func<TA1,TR> f)
        {
            var cache = new ConcurrentDictionary<TA1, TR>();

            return a1 =>
            {
                if(!cache.TryGetValue(a1, out var r))
                {
                    r = f(a1);
                    // Returning GetOrAdd's result rather than the fresh r means that when two
                    // computations race, both callers get whichever value was stored first.
                    r = cache.GetOrAdd(a1, r);
                }

                return r;
            };
        }

        #region Functor/Lift
        // Functor map for single-argument Func
        public static Func<TR> map<TA1, TR>(this Func<TA1, TR> @this, TA1 value)
        {
            // Binds the first argument and returns a parameterless delegate; value is captured
            // now, but @this is not called until that delegate is invoked.
            if (@this == null)
                throw new ArgumentNullException("f");

            // actually a partial application
            return () => @this(value);
        }

        // Functor map for 2-argument Func
        public static Func<TA2, TR> map<TA1, TA2, TR>(this Func<TA1, TA2, TR> @this, TA1 value)
        {
            // Fixes only the first parameter. For example, binding 5 to (x, y) => x + y gives y =>
            // 5 + y.
            if (@this == null)
                throw new ArgumentNullException("f");

            // actually a partial application
            return arg2 =>
            {
                var result = @this(value, arg2);
                return result;
            };
        }

        // Functor map for 3-argument Func
        public static Func<TA2, TA3, TR> map<TA1, TA2, TA3, TR>(this Func<TA1, TA2, TA3, TR> @this, TA1 value)
        {
            if (@this == null)
                throw new ArgumentNullException("f");

            // actually a partial application
            return (arg2, arg3) =>
            {
                var result = @this(value, arg2, arg3);
                return result;
            };
        }

        // Functor map for 4-argument Func
        public static Func<TA2, TA3, TA4, TR> map<TA1, TA2, TA3, TA4, TR>(this Func<TA1, TA2, TA3, TA4, TR> @this, TA1 value)
        {
            if (@this == null)
                throw new ArgumentNullException("f");

            // actually a partial application
            return (arg2, arg3, arg4) =>
            {
                var result = @this(value, arg2, arg3, arg4);
                return result;
            };
        }

        // Functor map for 5-argument Func
        public static Func<TA2, TA3, TA4, TA5, TR> map<TA1, TA2, TA3, TA4, TA5, TR>(this Func<TA1, TA2, TA3, TA4, TA5, TR> @this, TA1 value)
        {
            // Same pattern as the lower arities: the first parameter is fixed and the remaining
            // four stay open.
            if (@this == null)
                throw new ArgumentNullException("f");

            // actually a partial application
            return (arg2, arg3, arg4, arg5) =>
            {
                var result = @this(value, arg2, arg3, arg4, arg5);
                return result;
            };
        }

        /// <summary>
        /// Combines two predicates with &amp;&amp;, so f2 runs only when f1 returns true; neither
        /// runs until the result is invoked.
        /// </summary>
        public static Func<bool> and(this Func<bool> f1, Func<bool> f2)
        {
            if(f1 == null)
                throw new ArgumentNullException("f1");
            if(f2 == null)
                throw new ArgumentNullException("f2");

            return () =>
            {
                return f1() && f2();
            };
        }

        // F1 && F2
        public static Func<TA1,bool> and<TA1>(this Func<TA1,bool> f1, Func<TA1,bool> f2)
        {
            // Both predicates receive the same argument, and f2 is skipped when f1 returns false.
            if(f1 == null)
                throw new ArgumentNullException("f1");
            if(f2 == null)
                throw new ArgumentNullException("f2");

            return (arg1) =>
            {
                return f1(arg1) && f2(arg1);
            };
        }

        // F1 || F2
        public static Func<bool> or(this Func<bool> f1, Func<bool> f2)
        {
            // Short-circuit or: f2 runs only if f1 returns false.
            if(f1 == null)
                throw new ArgumentNullException("f1");
            if(f2 == null)
                throw new ArgumentNullException("f2");

            return () =>
            {
                return f1() || f2();
            };
        }
        #endregion

        #region Pipeline

        /// <summary>
        /// Turns a synchronous producer into a delegate returning a task that is already finished
        /// when it is returned. The task either completes with f1's value or is faulted with the
        /// exception f1 threw, so that exception surfaces on await rather than at the call.
        /// </summary>
        public static Func<Task<T1>> pipeline<T1>(
            this Func<T1> f1)
        {
            if(f1 == null)
                throw new ArgumentNullException("f1");

            return () =>
            {
                var t = new TaskCompletionSource<T1>();

                try
                {
                    var r1 = f1();
                    t.SetResult(r1);
                }
                catch(Exception ex)
                {
                    t.SetException(ex);
                }

                return t.Task;
            };
        }

        /// <summary>
        /// Not deferred: applies f1 to a1 at once and returns the value.
        /// </summary>
        public static TR pipelineWith<TA1,TR>(
            this Func<TA1,TR> f1,
            TA1 a1)
        {
            if(f1 == null)
                throw new ArgumentNullException("f1");

            return f1(a1);
        }

        /// <summary>
        /// Adapts an Action into a Func&lt;Unit&gt;, so that Func-based combinators such as
        /// finallyWith and deferFinallyWith can handle it.
        /// </summary>
        public static Func<Unit> pipelineWith(
            this Action f1)
        {
            if(f1 == null)
                throw new ArgumentNullException("f1");

            return () =>
            {
                f1();
                return Unit.Default;
            };
        }

        /// <summary>
        /// Same adaptation for a one-argument Action; the argument is passed straight through.
        /// </summary>
        public static Func<TA, Unit> pipelineWith<TA>(
            this Action<TA> f1)
        {
            if (f1 == null)
                throw new ArgumentNullException("f1");

            return (a) =>
            {
                f1(a);
                return Unit.Default;
            };
        }

        /// <summary>
        /// Forward composition: the result runs a through f1 and then through f2. For example,
        /// int.Parse followed by x =&gt; x * 2 turns "21" into 42.
        /// </summary>
        public static Func<TA, TC> pipelineWith<TA, TB, TC>(
            this Func<TA, TB> f1,
            Func<TB, TC> f2)
        {
            if(f1 == null)
                throw new ArgumentNullException("f1");
            if (f2 == null)
                throw new ArgumentNullException("f2");

            return (a1) => f2(f1(a1));
        }

        /// <summary>
        /// Calls the delegates in array order and returns the first non-null result without calling
        /// the rest. An empty array, or all results null, gives null.
        /// </summary>
        private static TR pipelineOrElse<TR>(
            Func<TR>[] fs)
            where TR : class
        {
            foreach (var f in fs)
            {
                var res = f();

                if (res != null)
                    return res;
            }

            return default(TR);
        }
        #endregion

        #region Error handling

        /// <summary>
        /// Common sink for exceptions caught by the default-handling overloads; its body is empty,
        /// so those exceptions go no further.
        /// </summary>
        static void defaultOnException(Exception ex)
        {
        }

        /// <summary>
        /// Default handler for synchronous finallyWith: passes the exception to defaultOnException
        /// and yields default(T).
        /// </summary>
        static T defaultCatch<T>(Exception ex)
        {
            defaultOnException(ex);
            return default(T);
        }

        /// <summary>
        /// Task counterpart of defaultCatch: returns a completed task holding default(TR).
        /// </summary>
        static Task<TR> defaultTaskCatch<TR>(Exception ex)
        {
            defaultOnException(ex);
            return Task.FromResult<TR>(default(TR));
        }

        /// <summary>
        /// Runs f at once and returns its result. If f throws, the exception goes to onError and
        /// onError's value is returned instead; an exception thrown by onError itself is not
        /// caught.
        /// </summary>
        public static TR finallyWith<TR>(
            this Func<TR> f,
            Func<Exception, TR> onError)
        {
            if(f == null)
                throw new ArgumentNullException("f");
            if(onError == null)
                throw new ArgumentNullException("onError");

            try
            {
                return f();
            }
            catch(Exception ex)
            {
                return onError(ex);
            }
        }

        public static TR finallyWith<TR>(
            this Func<TR> f)
        {
            // Uses defaultCatch, so a failing f yields default(TR), such as null or 0.
            return finallyWith(f, defaultCatch<TR>);
        }

        public static void finallyWith(this Action f)
        {
            if(f == null)
                throw new ArgumentNullException("f");

            // Wraps the Action as a Func<Unit> so the default handler applies; any exception from
            // f is swallowed.
            pipelineWith(f).finallyWith();
        }

        /// <summary>
        /// Deferred form of finallyWith: nothing runs until the returned delegate is called, and
        /// each call wraps a fresh call to f in its own try/catch.
        /// </summary>
        public static Func<TR> deferFinallyWith<TR>(
            this Func<TR> f, 
            Func<Exception,TR> onError)
        {
            if (f == null)
                throw new ArgumentNullException("f");
            if (onError == null)
                throw new ArgumentNullException("onError");

            return () =>
            {
                try
                {
                    return f();
                }
                catch(Exception ex)
                {
                    return onError(ex);
                }
            };
        }

        /// <summary>
        /// Same deferred guard for delegates returning Unit, with an error handler that also
        /// returns Unit.
        /// </summary>
        public static Func<Unit> deferFinallyWith<TR>(
            this Func<Unit> f,
            Func<Exception,Unit> onError)
        {
            if (f == null)
                throw new ArgumentNullException("f");
            if (onError == null)
                throw new ArgumentNullException("onError");

            return () =>
            {
                try
                {
                    return f();
                }
                catch(Exception ex)
                {
                    return onError(ex);
                }
            };
        }

        /// <summary>
        /// Action form: onError returns nothing and a failed call still yields Unit.Default, so the
        /// returned delegate's result does not show the failure.
        /// </summary>
        public static Func<Unit> deferFinallyWith<TR>(
            this Action f,
            Action<Exception> onError)
        {
            if (f == null)
                throw new ArgumentNullException("f");
            if (onError == null)
                throw new ArgumentNullException("onError");

            return () =>
            {
                var f2 = f.pipelineWith();

                try
                {
                    return f2();
                }
                catch(Exception ex)
                {
                    onError(ex);
                    return Unit.Default;
                }
            };
        }
        #endregion

        #region Task Aliases

        /// <summary>
        /// The argument checks are in this non-async method so that a null target or onError throws
        /// immediately; the awaiting happens in finallyWithAsync.
        /// </summary>
        public static Task finallyWith(
            this Func<Task> target, 
            Func<Exception, Task> onError)
        {
            var tf = target;
            if(tf == null)
                throw new ArgumentNullException("target");
            if(onError == null)
                throw new ArgumentNullException("onError");

            return finallyWithAsync(tf, onError);
        }

        /// <summary>
        /// Result-returning version: on failure, the task's value comes from onError.
        /// </summary>
        public static Task<TR> finallyWith<TR>(
            this Func<Task<TR>> target, 
            Func<Exception, Task<TR>> onError)
        {
            var taskSafe = target;
            if(taskSafe == null)
                throw new ArgumentNullException("target");
            if(onError == null)
                throw new ArgumentNullException("onError");

            return finallyWithResultAsync(taskSafe, onError);
        }

        // returns a task that always has a default value in the case
        // of an exception that leaves the target task unhandled
        public static Task<TR> finallyWith<TR>(
            this Func<Task<TR>> target)
        {
            // Default handling turns any failure, including one thrown synchronously by target,
            // into a task holding default(TR).
            return target.finallyWith<TR>(defaultTaskCatch<TR>);
        }

        /// <summary>
        /// Applies f to value and awaits it, sending any exception to onError. Because this method
        /// is async, even the null-argument checks report through the returned task rather than
        /// throwing at the call.
        /// </summary>
        public static async Task comap<TA>(
            this Func<TA, Task> f, 
            TA value, 
            Func<Exception, Task> onError)
        {
            if(f == null)
                throw new ArgumentNullException("target");
            if(onError == null)
                throw new ArgumentNullException("onError");

            try
            {
                await f(value).ConfigureAwait(false);
            }
            catch(Exception ex)
            {
                await onError(ex).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Two-argument version of the same guarded call.
        /// </summary>
        public static async Task comap<TA1,TA2>(
            this Func<TA1,TA2,Task> f,
            TA1 value,
            TA2 value2,
            Func<Exception,Task> onError)
        {
            if(f == null)
                throw new ArgumentNullException("target");

            if(onError == null)
                throw new ArgumentNullException("onError");

            try
            {
                await f(value, value2).ConfigureAwait(false);
            }
            catch(Exception ex)
            {
                await onError(ex).ConfigureAwait(false);
            }
        }

        public static Task comap<TA>(
            this Func<TA, Task> f,
            TA value)
        {
            // Default handler: the exception is passed to defaultOnException and the returned task
            // completes successfully.
            return f.comap(value, ex =>
            {
                defaultOnException(ex);
                return Task.CompletedTask;
            });
        }

        public static Task comap<TA1,TA2>(
            this Func<TA1,TA2,Task> f,
            TA1 value,
            TA2 value2)
        {
            return f.comap(value, value2, ex =>
            {
                defaultOnException(ex);
                return Task.CompletedTask;
            });
        }

        public static Task finallyWith(
            this Func<Task> f)
        {
            // Any failure of f, synchronous or asynchronous, ends in a successfully completed
            // task.
            return f.finallyWith(ex =>
            {
                defaultOnException(ex);
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Returns a task that runs thenDo after baseTask finishes, whether baseTask succeeded or
        /// failed, and then takes on baseTask's outcome. The null checks are eager for the same
        /// reason as in finallyWith.
        /// </summary>
        public static Task pipelineWhenWith(
            this Task baseTask,
            Func<Task> thenDo)
        {
            var task = baseTask;

            if(task == null)
                throw new ArgumentNullException("_baseTask");

            if(thenDo == null)
                throw new ArgumentNullException("_thenDo");

            return whenWithAsync(task, thenDo);
        }

        /// <summary>
        /// Result form: the returned task yields baseTask's value once thenDo has finished.
        /// </summary>
        public static Task<TR> pipelineWhenWith<TR>(
            this Task<TR> baseTask,
            Func<Task> thenDo)
        {
            var task = baseTask;
            if(task == null)
                throw new ArgumentNullException("_baseTask");

            if(thenDo == null)
                throw new ArgumentNullException("_thenDo");

            return whenWithResultAsync(task, thenDo);
        }

        private static async Task finallyWithAsync(
            Func<Task> f,
            Func<Exception, Task> onError)
        {
            try
            {
                // f() is called inside the try, so an exception thrown before f hands back its
                // task is handled like a faulted task. ConfigureAwait(false) lets the continuation
                // run without the caller's synchronization context.
                await f().ConfigureAwait(false);
            }
            catch(Exception ex)
            {
                await onError(ex).ConfigureAwait(false);
            }
        }

        private static async Task<TR> finallyWithResultAsync<TR>(
            Func<Task<TR>> f,
            Func<Exception, Task<TR>> onError)
        {
            try
            {
                return await f().ConfigureAwait(false);
            }
            catch(Exception ex)
            {
                return await onError(ex).ConfigureAwait(false);
            }
        }

        private static async Task whenWithAsync(
            Task baseTask,
            Func<Task> thenDo)
        {
            try
            {
                await baseTask.ConfigureAwait(false);
            }
            catch(Exception ex)
            {
                // This first await only waits for completion; a failure is set aside here so that
                // thenDo always runs.
                defaultOnException(ex);
            }

            await thenDo().ConfigureAwait(false);
            // Awaiting the finished task again rethrows its exception or cancellation after thenDo
            // has run, so callers still see baseTask's failure. If thenDo throws, that exception
            // propagates instead.
            await baseTask.ConfigureAwait(false);
        }

        private static async Task<TR> whenWithResultAsync<TR>(
            Task<TR> baseTask,
            Func<Task> thenDo)
        {
            try
            {
                await baseTask.ConfigureAwait(false);
            }
            catch(Exception ex)
            {
                defaultOnException(ex);
            }

            await thenDo().ConfigureAwait(false);
            // Same second await: returns baseTask's value, or rethrows its failure, once thenDo
            // has completed.
            return await baseTask.ConfigureAwait(false);
        }
        #endregion
    }
}
