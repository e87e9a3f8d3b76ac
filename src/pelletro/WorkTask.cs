/*
 * Implements cooperative cancellation and a thread-pool task that tracks its status, can be waited
 * on and runs continuations. A CancellationSource keeps its callbacks in a lazily created list.
 * Cancel atomically swaps that list for a shared sentinel and runs the drained callbacks outside
 * the lock; callbacks registered after that point run at once on the registering thread. A
 * WorkTask moves forward through WorkTaskStatus values under its SyncRoot lock via TrySetStatus.
 * On reaching a final status it signals any wait handle and queues the continuations collected by
 * AddContinuation. Start marks the task pending and then scheduled, after which the queued Execute
 * callback marks it running, invokes the stored delegate and records completion or failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace pelletro
{
    /// <summary>
    /// Holds the cancellation state that tokens observe. A source built by CreateLinked also
    /// cancels itself when a callback it registered on any given token fires, and releases those
    /// registrations on Dispose.
    /// </summary>
    internal class CancellationSource : IDisposable
    {
        /// <summary>
        /// Shared marker stored in registrations once Cancel has drained the list. It is compared
        /// by reference and never has items added, so seeing it tells Register and Unregister that
        /// callbacks no longer need storing.
        /// </summary>
        private static readonly List<CancellationRegistration> CanceledSentinel;
        /// <summary>
        /// Null until the first registration. It is created with CompareExchange so concurrent
        /// registrars agree on one list, and each access to its contents locks the list itself.
        /// </summary>
        private List<CancellationRegistration> registrations;
        /// <summary>
        /// Volatile so a registrar on another thread sees Cancel promptly. Cancel sets it before
        /// callbacks run, and RegisterCore rechecks it after adding to close the race with Cancel.
        /// </summary>
        private volatile bool cancellationRequested;
        private bool disposed;
        /// <summary>
        /// Registrations this source holds on other tokens when built by CreateLinked; empty
        /// otherwise, and emptied again on Dispose.
        /// </summary>
        private IEnumerable<CancellationRegistration> linkedRegistrations;

        public CancellationSource()
        {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            disposed = false;
            linkedRegistrations = Enumerable.Empty<CancellationRegistration>();
        }

        public bool IsCancellationRequested
        {
            get
            {
                return cancellationRequested;
            }
        }

        /// <summary>
        /// Each read creates a new token over this source and throws ObjectDisposedException after
        /// Dispose.
        /// </summary>
        public WorkCancellationToken Token
        {
            get
            {
                ThrowIfDisposed();
                return new WorkCancellationToken(this);
            }
        }

        public void Cancel()
        {
            Cancel(false);
        }

        /// <summary>
        /// The flag is set before draining, so a registration racing with this call either sees the
        /// flag or sits in the list being drained. A second call finds the sentinel and runs
        /// nothing.
        /// </summary>
        public void Cancel(bool throwOnFirstException)
        {
            ThrowIfDisposed();
            cancellationRequested = true;
            ExecuteCallbacks(throwOnFirstException);
        }

        public void Dispose()
        {
            if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3024))
            {
                // Repeat Dispose calls return here without doing anything.
                if (disposed)
                {
                    return;
                }

                // The field is emptied first, then each registration made on the source tokens by
                // CreateLinked is disposed.
                IEnumerable<CancellationRegistration> linked = linkedRegistrations;
                linkedRegistrations = Enumerable.Empty<CancellationRegistration>();
                foreach (CancellationRegistration registration in linked)
                {
                    registration.Dispose();
                }

                // Pending callbacks are dropped, not run; a list already replaced by the sentinel
                // has nothing to clear.
                List<CancellationRegistration> list = registrations;
                if (list != null && !object.ReferenceEquals(list, CanceledSentinel))
                {
                    lock (list)
                    {
                        list.Clear();
                    }
                }

                // From here on Token and Cancel throw through ThrowIfDisposed, while
                // IsCancellationRequested still answers.
                disposed = true;
            }
        }

        /// <summary>
        /// Null or empty token arrays are rejected. Each token gets a registration whose callback
        /// calls Cancel() on the new source, so the first token to fire cancels the result.
        /// </summary>
        public static CancellationSource CreateLinked(params WorkCancellationToken[] tokens)
        {
            if (tokens == null)
            {
                throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(117702));
            }

            if (tokens.Length == 0)
            {
                throw new ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(117702));
            }

            CancellationSource linked = new CancellationSource();
            // ToArray forces the lazy Select, so every registration is made here rather than on
            // first enumeration during Dispose.
            linked.linkedRegistrations = tokens.Select(token => token.Register(new Action<object>(CancelLinked), linked)).ToArray();
            return linked;
        }

        internal CancellationRegistration Register(Action callback)
        {
            return RegisterCore(callback, null, null);
        }

        internal CancellationRegistration Register(Action<object> callback, object state)
        {
            return RegisterCore(null, callback, state);
        }

        /// <summary>
        /// Reads the field atomically with a no-op CompareExchange. After cancellation the field
        /// holds the sentinel and there is nothing to remove, and removing an absent registration
        /// changes nothing.
        /// </summary>
        internal void Unregister(CancellationRegistration registration)
        {
            List<CancellationRegistration> list = Interlocked.CompareExchange<List<CancellationRegistration>>(ref registrations, null, null);
            if (list != null && !object.ReferenceEquals(list, CanceledSentinel))
            {
                lock (list)
                {
                    list.Remove(registration);
                }
            }
        }

        private CancellationRegistration RegisterCore(Action callback, Action<object> stateCallback, object state)
        {
            // Already canceled: the callback runs synchronously on this thread, and a default
            // registration is returned with nothing to unregister.
            if (cancellationRequested)
            {
                InvokeCallback(callback, stateCallback, state);
                return default(CancellationRegistration);
            }

            // If another thread wins this CompareExchange, its list is kept and the new one here
            // is discarded.
            if (registrations == null)
            {
                Interlocked.CompareExchange<List<CancellationRegistration>>(ref registrations, new List<CancellationRegistration>(), null);
            }

            // Re-read after creation, because Cancel may have swapped in the sentinel meanwhile;
            // in that case the callback runs now instead of being stored.
            List<CancellationRegistration> list = Interlocked.CompareExchange<List<CancellationRegistration>>(ref registrations, null, null);
            if (object.ReferenceEquals(list, CanceledSentinel))
            {
                InvokeCallback(callback, stateCallback, state);
                return default(CancellationRegistration);
            }

            // Exactly one of callback and stateCallback is non-null, depending on which Register
            // overload was used.
            CancellationRegistration registration = callback != null ? new CancellationRegistration(callback, this) : new CancellationRegistration(stateCallback, state, this);
            lock (list)
            {
                list.Add(registration);
            }

            // Cancel may have drained the list between the sentinel check and the Add, leaving
            // this registration in an orphaned list. If it is still there, it is removed and run
            // here. If Cancel already took it, Contains fails and the registration is returned
            // normally, its callback having been run by Cancel.
            if (cancellationRequested)
            {
                bool removed = false;
                lock (list)
                {
                    if (list.Contains(registration))
                    {
                        list.Remove(registration);
                        removed = true;
                    }
                }

                if (removed)
                {
                    registration.Dispose();
                    InvokeCallback(callback, stateCallback, state);
                    return default(CancellationRegistration);
                }
            }

            return registration;
        }

        /// <summary>
        /// Runs callback when given, otherwise stateCallback with state; exceptions propagate to
        /// whoever called Register.
        /// </summary>
        private static void InvokeCallback(Action callback, Action<object> stateCallback, object state)
        {
            if (callback != null)
            {
                callback();
                return;
            }

            stateCallback(state);
        }

        private void ExecuteCallbacks(bool throwOnFirstException)
        {
            if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3028))
            {
                // Atomically replaces the current list with the sentinel, retrying until
                // CompareExchange returns the value it compared against. Example: if a registrar
                // installs a new list between the read and the exchange, the exchange returns that
                // list, which becomes the next comparand.
                List<CancellationRegistration> current = registrations;
                List<CancellationRegistration> previous;
                do
                {
                    previous = current;
                    current = Interlocked.CompareExchange<List<CancellationRegistration>>(ref registrations, CanceledSentinel, previous);
                }
                while (!object.ReferenceEquals(current, previous));

                // No list means nothing was ever registered; the sentinel means an earlier Cancel
                // already drained it.
                if (previous == null || object.ReferenceEquals(previous, CanceledSentinel))
                {
                    return;
                }

                CancellationRegistration[] pending;
                // The list is copied and cleared under its lock so the callbacks themselves run
                // without holding it.
                lock (previous)
                {
                    if (previous.Count == 0)
                    {
                        return;
                    }

                    pending = previous.ToArray();
                    previous.Clear();
                }

                // Without throwOnFirstException every callback runs and failures are gathered into
                // one wcanu thrown at the end. With it, the first failure is rethrown and later
                // callbacks in the snapshot do not run, since the list was already cleared.
                List<Exception> errors = null;
                foreach (CancellationRegistration registration in pending)
                {
                    try
                    {
                        registration.Invoke();
                    }
                    catch (Exception ex)
                    {
                        if (throwOnFirstException)
                        {
                            throw;
                        }

                        if (errors == null)
                        {
                            errors = new List<Exception>();
                        }

                        errors.Add(ex);
                    }
                }

                if (errors != null)
                {
                    throw new wcanu((IEnumerable<Exception>)errors);
                }
            }
        }

        private void ThrowIfDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(117718));
            }
        }

        /// <summary>
        /// The state is the linked source created by CreateLinked.
        /// </summary>
        private static void CancelLinked(object state)
        {
            ((CancellationSource)state).Cancel();
        }

        static CancellationSource()
        {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            // One sentinel instance is shared by every source.
            CanceledSentinel = new List<CancellationRegistration>();
        }
    }

    /// <summary>
    /// A task whose delegate runs through ThreadPoolQueue and whose status moves only forward under
    /// SyncRoot; it also answers IAsyncResult. The attribute lets async methods declare this type
    /// as their return type, built through gleor.
    /// </summary>
    [System.Runtime.CompilerServices.AsyncMethodBuilder(typeof(gleor))]
    internal class WorkTask : IAsyncResult
    {
        /// <summary>
        /// Cached delegate passed to TrySetStatus so that error is written while SyncRoot is held.
        /// </summary>
        private static readonly Action<WorkTask, wcanu> ExceptionSetter;
        /// <summary>
        /// Cached Execute delegate handed to the queue with the task as its state.
        /// </summary>
        private static readonly WaitCallback ExecuteCallback;
        /// <summary>
        /// Starts at -1 in the static constructor, so the first task gets Id 0.
        /// </summary>
        private static int lastId;
        /// <summary>
        /// Guards status transitions, the continuations list, error and the lazy creation of
        /// completedEvent.
        /// </summary>
        protected readonly object SyncRoot;
        private Action simpleAction;
        private Action<object> stateAction;
        private Action<WorkTask, object> continuationAction;
        /// <summary>
        /// Tasks to schedule when this one reaches a final status; null until the first pending
        /// continuation and not cleared afterwards.
        /// </summary>
        private List<WorkTask> continuations;
        /// <summary>
        /// Created only in GetWaitHandle, so it stays null until someone waits.
        /// </summary>
        private ManualResetEvent completedEvent;
        private WorkTaskStatus status;
        private int id;
        private wcanu error;
        private object state;
        /// <summary>
        /// Selects which of the three delegate fields Execute invokes.
        /// </summary>
        private ActionKind kind;
        /// <summary>
        /// Set by AddContinuation and passed as the first argument to a Continuation-kind delegate.
        /// </summary>
        private WorkTask antecedent;

        public WorkTask(Action action)
        {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            SyncRoot = new object();
            AssignId();
            InitAction(action);
        }

        public WorkTask(Action<WorkTask, object> action, object state)
        {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            SyncRoot = new object();
            AssignId();
            InitContinuationAction(action, state);
        }

        public WorkTask(Action<object> action, object state)
        {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            SyncRoot = new object();
            AssignId();
            InitStateAction(action, state);
        }

        /// <summary>
        /// Leaves every delegate null, so ScheduleExecution queues nothing and the status must be
        /// driven through the TrySet methods.
        /// </summary>
        internal WorkTask(WorkTaskStatus status)
        {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            SyncRoot = new object();
            AssignId();
            this.status = status;
        }

        internal WorkTask(object state, WorkTaskStatus status)
            : this(status)
        {
            this.state = state;
        }

        public object State
        {
            get
            {
                return state;
            }

            protected set
            {
                state = value;
            }
        }

        public WorkTaskStatus Status
        {
            get
            {
                return status;
            }
        }

        public int Id
        {
            get
            {
                return id;
            }
        }

        public wcanu Error
        {
            get
            {
                return error;
            }
        }

        protected ActionKind Kind
        {
            get
            {
                return kind;
            }

            set
            {
                kind = value;
            }
        }

        public bool IsCompleted
        {
            get
            {
                return IsFinalStatus(Status);
            }
        }

        public bool IsCanceled
        {
            get
            {
                return Status == WorkTaskStatus.Canceled;
            }
        }

        public bool IsFaulted
        {
            get
            {
                return Status == WorkTaskStatus.Faulted;
            }
        }

        WaitHandle IAsyncResult.AsyncWaitHandle
        {
            get
            {
                return GetWaitHandle();
            }
        }

        object IAsyncResult.AsyncState
        {
            get
            {
                return State;
            }
        }

        /// <summary>
        /// Reported as false in every case.
        /// </summary>
        bool IAsyncResult.CompletedSynchronously
        {
            get
            {
                return false;
            }
        }

        private WorkTask Antecedent
        {
            get
            {
                return antecedent;
            }

            set
            {
                antecedent = value;
            }
        }

        /// <summary>
        /// Both steps run under SyncRoot and throw InvalidOperationException on an invalid
        /// transition. Starting a task already at or past WaitingForActivation therefore throws,
        /// such as one already started or one added as a pending continuation.
        /// </summary>
        public void Start()
        {
            lock (SyncRoot)
            {
                MarkPending();
                MarkScheduledAndQueue();
            }
        }

        /// <summary>
        /// Wraps the continuation in a Simple-kind task that closes over this task, so the
        /// antecedent reaches it without going through Antecedent.
        /// </summary>
        public WorkTask ContinueWith(Action<WorkTask> continuation)
        {
            if (continuation == null)
            {
                throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(117768));
            }

            WorkTask task = new WorkTask(() => continuation(this));
            AddContinuation(task);
            return task;
        }

        /// <summary>
        /// Builds a Continuation-kind task; Execute passes it the Antecedent set by AddContinuation
        /// together with the given state.
        /// </summary>
        public WorkTask ContinueWith(Action<WorkTask, object> continuation, object state)
        {
            if (continuation == null)
            {
                throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(117768));
            }

            WorkTask task = new WorkTask(continuation, state);
            AddContinuation(task);
            return task;
        }

        public WorkTask ContinueWith(Action<WorkTask> continuation, WorkTaskScheduler scheduler)
        {
            if (scheduler == null)
            {
                throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(117796));
            }

            return ContinueWith(continuation);
        }

        /// <summary>
        /// Returns a WorkTask&lt;TNewResult&gt; whose function receives this task; it is registered
        /// like any other continuation.
        /// </summary>
        public WorkTask<TNewResult> ContinueWith<TNewResult>(Func<WorkTask, TNewResult> continuation)
        {
            if (continuation == null)
            {
                throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(117768));
            }

            WorkTask<TNewResult> task = new WorkTask<TNewResult>(new Func<TNewResult>(() => continuation(this)));
            AddContinuation(task);
            return task;
        }

        public void Wait()
        {
            Wait(-1);
        }

        /// <summary>
        /// millisecondsTimeout follows WaitHandle.WaitOne, where -1 waits indefinitely and 0 only
        /// tests. A timeout returns false without throwing. Once the task has finished, a recorded
        /// error is rethrown and cancellation raises wcanu.
        /// </summary>
        public bool Wait(int millisecondsTimeout)
        {
            WaitHandle waitHandle;
            lock (SyncRoot)
            {
                // A finished task needs no handle, which avoids creating the event just to read a
                // signaled state.
                waitHandle = IsFinalStatus(status) ? null : GetWaitHandle();
            }

            if (waitHandle != null && !waitHandle.WaitOne(millisecondsTimeout, false))
            {
                return false;
            }

            lock (SyncRoot)
            {
                // error is the wcanu stored by TrySetException(s), so a Faulted task throws it on
                // every Wait.
                if (error != null)
                {
                    throw error;
                }

                if (status == WorkTaskStatus.Canceled)
                {
                    // A canceled task surfaces as a wcanu wrapping a WorkTaskCanceledException.
                    throw new wcanu(new Exception[] { new WorkTaskCanceledException() });
                }
            }

            return true;
        }

        public bool Wait(TimeSpan timeout)
        {
            // Example: 2.5 seconds gives 2500. A TimeSpan of -1 ms passes through as -1, while
            // anything more negative is rejected.
            long milliseconds = (long)timeout.TotalMilliseconds;
            if (milliseconds < -1)
            {
                throw new ArgumentOutOfRangeException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(117818));
            }

            return Wait((int)milliseconds);
        }

        /// <summary>
        /// Queues Execute only when a delegate was supplied, so tasks built from a status alone
        /// never reach the queue from here. The method is virtual for subclasses.
        /// </summary>
        protected virtual void ScheduleExecution()
        {
            if (simpleAction != null || stateAction != null || continuationAction != null)
            {
                ThreadPoolQueue.QueueWorkItem(ExecuteCallback, this);
            }
        }

        protected void AddContinuation(WorkTask continuation)
        {
            if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3032))
            {
                return;
            }

            // The continuation is started at once if this task is already final; otherwise it is
            // marked pending and stored for TrySetStatus to queue. The unlocked check is a fast
            // path. The recheck under SyncRoot catches a completion that lands just before the
            // lock is taken, which would otherwise leave the continuation stored after the
            // snapshot and never run.
            continuation.Antecedent = this;
            if (IsFinalStatus(status))
            {
                continuation.Start();
                return;
            }

            lock (SyncRoot)
            {
                if (IsFinalStatus(status))
                {
                    continuation.Start();
                    return;
                }

                continuation.MarkPending();
                if (continuations == null)
                {
                    continuations = new List<WorkTask>();
                }

                continuations.Add(continuation);
            }
        }

        /// <summary>
        /// Double-checked lazy creation. The event starts signaled if the task is already final, so
        /// a handle created after completion does not block; otherwise TrySetStatus sets it after
        /// the transition.
        /// </summary>
        protected WaitHandle GetWaitHandle()
        {
            if (completedEvent == null)
            {
                lock (SyncRoot)
                {
                    if (completedEvent == null)
                    {
                        completedEvent = new ManualResetEvent(IsFinalStatus(status));
                    }
                }
            }

            return completedEvent;
        }

        protected bool TrySetStatus<TResult>(WorkTaskStatus newStatus, Action<WorkTask, TResult> resultSetter, Action<WorkTask, wcanu> exceptionSetter, wcanu exception, TResult result, bool throwOnInvalidTransition)
        {
            IEnumerable<WorkTask> pending = null;
            bool isFinal = IsFinalStatus(newStatus);
            lock (SyncRoot)
            {
                WorkTaskStatus current = status;
                // The transition is rejected unless newStatus compares greater than the current
                // status and the current status is not final, so the declared order of
                // WorkTaskStatus defines the legal path. Example: a RanToCompletion task asked to
                // become Faulted returns false, or throws when throwOnInvalidTransition is true.
                if (newStatus <= current || IsFinalStatus(current))
                {
                    if (throwOnInvalidTransition)
                    {
                        throw new InvalidOperationException(TextHelper.Format(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(117836), new object[] { current, newStatus }));
                    }

                    return false;
                }

                status = newStatus;
                // The setters run inside the lock together with the status change, so readers
                // holding SyncRoot see the status and error consistently.
                if (resultSetter != null)
                {
                    resultSetter(this, result);
                }

                if (exceptionSetter != null)
                {
                    exceptionSetter(this, exception);
                }

                // Continuations are snapshotted inside the lock; AddContinuation's locked recheck
                // then sees the final status and starts any late arrivals itself.
                if (isFinal && continuations != null)
                {
                    pending = continuations.ToArray();
                }
            }

            // Signaling and scheduling happen after releasing SyncRoot, so continuations are
            // queued without holding this task's lock.
            if (completedEvent != null && isFinal)
            {
                completedEvent.Set();
            }

            if (pending != null && pending.Any())
            {
                foreach (WorkTask continuation in pending)
                {
                    // Each continuation was marked pending by AddContinuation, so moving it to
                    // WaitingToRun succeeds and ScheduleExecution queues it.
                    continuation.MarkScheduledAndQueue();
                }
            }

            return true;
        }

        protected void MarkRunning()
        {
            TrySetStatus<VoidResult>(WorkTaskStatus.Running, null, null, null, VoidResult.Value, true);
        }

        internal bool TrySetCanceled(bool throwOnInvalidTransition)
        {
            return TrySetStatus<VoidResult>(WorkTaskStatus.Canceled, null, null, null, VoidResult.Value, throwOnInvalidTransition);
        }

        internal bool TrySetException(Exception exception, bool throwOnInvalidTransition)
        {
            // The single exception is wrapped in a one-element wcanu, which the Faulted transition
            // stores through ExceptionSetter.
            wcanu aggregate = new wcanu(new Exception[] { exception });
            return TrySetStatus<VoidResult>(WorkTaskStatus.Faulted, null, ExceptionSetter, aggregate, VoidResult.Value, throwOnInvalidTransition);
        }

        internal bool TrySetExceptions(IEnumerable<Exception> exceptions, bool throwOnInvalidTransition)
        {
            wcanu aggregate = new wcanu(exceptions);
            return TrySetStatus<VoidResult>(WorkTaskStatus.Faulted, null, ExceptionSetter, aggregate, VoidResult.Value, throwOnInvalidTransition);
        }

        internal bool TrySetCompleted(bool throwOnInvalidTransition)
        {
            return TrySetStatus<VoidResult>(WorkTaskStatus.RanToCompletion, null, null, null, VoidResult.Value, throwOnInvalidTransition);
        }

        private void InitAction(Action action)
        {
            // A null action is rejected; each Init method fills one delegate field and sets Kind
            // so Execute knows which one to call.
            if (action == null)
            {
                throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(8048));
            }

            simpleAction = action;
            State = null;
            Kind = ActionKind.Simple;
        }

        private void InitStateAction(Action<object> action, object state)
        {
            if (action == null)
            {
                throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(8048));
            }

            stateAction = action;
            State = state;
            Kind = ActionKind.WithState;
        }

        private void InitContinuationAction(Action<WorkTask, object> action, object state)
        {
            if (action == null)
            {
                throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(8048));
            }

            continuationAction = action;
            State = state;
            Kind = ActionKind.Continuation;
        }

        private void MarkPending()
        {
            TrySetStatus<VoidResult>(WorkTaskStatus.WaitingForActivation, null, null, null, VoidResult.Value, true);
        }

        private void MarkScheduledAndQueue()
        {
            // Throws if the task is not ordered below WaitingToRun, then hands the task to
            // ScheduleExecution.
            TrySetStatus<VoidResult>(WorkTaskStatus.WaitingToRun, null, null, null, VoidResult.Value, true);
            ScheduleExecution();
        }

        private void AssignId()
        {
            // Interlocked keeps ids distinct across threads creating tasks concurrently.
            id = Interlocked.Increment(ref lastId);
        }

        public static bool WaitAll(WorkTask[] tasks, int millisecondsTimeout)
        {
            // Waits on the combined task from WorkTaskCombinators.WhenAll; it returns false on
            // timeout and otherwise throws as that task's Wait does.
            WorkTask all = WorkTaskCombinators.WhenAll(tasks);
            return all.Wait(millisecondsTimeout);
        }

        public static void WaitAll(params WorkTask[] tasks)
        {
            WorkTask all = WorkTaskCombinators.WhenAll(tasks);
            all.Wait();
        }

        public static int WaitAny(WorkTask[] tasks, int millisecondsTimeout)
        {
            // Returns -1 on timeout, otherwise the index in tasks of the task named by the WhenAny
            // result. Example: if tasks[2] finishes first, the result is that task and IndexOfTask
            // returns 2.
            WorkTask<WorkTask> any = WorkTaskCombinators.WhenAny(tasks);
            if (!any.Wait(millisecondsTimeout))
            {
                return -1;
            }

            return IndexOfTask(tasks, any.Result);
        }

        public static int WaitAny(params WorkTask[] tasks)
        {
            WorkTask<WorkTask> any = WorkTaskCombinators.WhenAny(tasks);
            any.Wait();
            return IndexOfTask(tasks, any.Result);
        }

        private static int IndexOfTask(WorkTask[] tasks, WorkTask task)
        {
            // A result not found in the array throws InvalidOperationException instead of
            // returning -1, which WaitAny reserves for timeout.
            int index = Array.IndexOf(tasks, task);
            if (index < 0)
            {
                throw new InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(117924));
            }

            return index;
        }

        private static void Execute(object taskObject)
        {
            WorkTask task = taskObject as WorkTask;
            // On the pool thread the task moves to Running, runs the delegate selected by Kind,
            // then records Faulted with the caught exception or RanToCompletion. Function and
            // FunctionWithState have no case here, so in this class they hit default and the task
            // faults with InvalidOperationException.
            task.MarkRunning();
            try
            {
                switch (task.Kind)
                {
                    case ActionKind.Simple:
                        task.simpleAction();
                        break;
                    case ActionKind.WithState:
                        task.stateAction(task.State);
                        break;
                    case ActionKind.Continuation:
                        task.continuationAction(task.Antecedent, task.State);
                        break;
                    default:
                        throw new InvalidOperationException();
                }
            }
            catch (Exception ex)
            {
                task.TrySetException(ex, true);
                return;
            }

            task.TrySetCompleted(true);
        }

        private static bool IsFinalStatus(WorkTaskStatus value)
        {
            // RanToCompletion, Canceled and Faulted are terminal, and TrySetStatus refuses every
            // transition out of them.
            switch (value)
            {
                case WorkTaskStatus.RanToCompletion:
                case WorkTaskStatus.Canceled:
                case WorkTaskStatus.Faulted:
                    return true;
                default:
                    return false;
            }
        }

        private static void StoreException(WorkTask task, wcanu exception)
        {
            task.error = exception;
        }

        static WorkTask()
        {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            // One delegate instance for each of these is shared by all tasks.
            ExceptionSetter = StoreException;
            ExecuteCallback = Execute;
            lastId = -1;
        }

        protected enum ActionKind
        {
            /// <summary>
            /// None is the zero value and stays on tasks built from a status alone; Execute faults
            /// on it.
            /// </summary>
            None,
            Simple,
            WithState,
            Continuation,
            Function,
            FunctionWithState
        }
    }
}
