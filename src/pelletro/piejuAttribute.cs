namespace pelletro
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Names the state machine type that carries out an async method.
    /// </summary>
    internal sealed class piejuAttribute : StateMachineAttribute
    {
        public piejuAttribute(Type stateMachineType)
            : base(stateMachineType)
        {
        }
    }
}
