namespace pelletro
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Builds the WorkTask of an async method: starts the state machine, resumes it after each
    /// await and completes the task, faults it, or cancels it on an OperationCanceledException.
    /// The short names serve hand-written state machines, the long ones the compiler's.
    /// </summary>
    internal struct gleor
    {
        private WorkTaskCompletionSource<VoidResult> completion;

        public static gleor yialw()
        {
            gleor builder = new gleor();
            builder.completion = new WorkTaskCompletionSource<VoidResult>();
            return builder;
        }

        public static gleor Create()
        {
            return yialw();
        }

        public WorkTask zpkvl
        {
            get { return completion.Task; }
        }

        public WorkTask Task
        {
            get { return zpkvl; }
        }

        public void uktnd<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : mhlsr
        {
            stateMachine.ayajy();
        }

        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            stateMachine.MoveNext();
        }

        public void daibw<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : IAwaiter
            where TStateMachine : mhlsr
        {
            mhlsr boxed = stateMachine;
            boxed.grdrb(boxed);
            awaiter.OnCompleted(boxed.ayajy);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion
            where TStateMachine : IAsyncStateMachine
        {
            IAsyncStateMachine boxed = stateMachine;
            awaiter.OnCompleted(boxed.MoveNext);
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion
            where TStateMachine : IAsyncStateMachine
        {
            AwaitOnCompleted(ref awaiter, ref stateMachine);
        }

        public void qtykm(mhlsr stateMachine)
        {
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
        }

        public void oeppl()
        {
            completion.SetResult(VoidResult.Value);
        }

        public void SetResult()
        {
            oeppl();
        }

        public void mfbpr(Exception exception)
        {
            if (exception is OperationCanceledException)
            {
                completion.SetCanceled();
            }
            else
            {
                completion.SetException(exception);
            }
        }

        public void SetException(Exception exception)
        {
            mfbpr(exception);
        }
    }
}
