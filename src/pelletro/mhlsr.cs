namespace pelletro
{
    /// <summary>
    /// A hand-written async state machine: ayajy runs it on to its next await or its end; grdrb
    /// hands it the boxed copy of itself.
    /// </summary>
    internal interface mhlsr
    {
        void ayajy();

        void grdrb(mhlsr a);
    }
}
