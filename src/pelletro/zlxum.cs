namespace pelletro
{
    using System;

    /// <summary>
    /// Builds the WorkTask&lt;T&gt; of a hand-written async state machine: starts the machine, resumes it
    /// after each await and completes the task with its result, error or cancellation. Copies of
    /// a builder share one task.
    /// </summary>
    internal struct zlxum<T>
    {
        private WorkTaskCompletionSource<T> completion;

        public static zlxum<T> veaiz()
        {
            zlxum<T> builder = new zlxum<T>();
            builder.completion = new WorkTaskCompletionSource<T>();
            return builder;
        }

        public WorkTask<T> svpmx
        {
            get { return completion.Task; }
        }

        public void qyoyp<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : mhlsr
        {
            stateMachine.ayajy();
        }

        /// <summary>
        /// Boxes the state machine as it stands (its state already set) and resumes the box once
        /// the awaiter completes.
        /// </summary>
        public void hzpky<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : IAwaiter
            where TStateMachine : mhlsr
        {
            mhlsr boxed = stateMachine;
            boxed.grdrb(boxed);
            awaiter.OnCompleted(boxed.ayajy);
        }

        public void clbuz(mhlsr stateMachine)
        {
        }

        public void doncr(T result)
        {
            completion.SetResult(result);
        }

        /// <summary>
        /// A cancellation ends the task canceled; any other error faults it.
        /// </summary>
        public void argip(Exception exception)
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
    }
}
