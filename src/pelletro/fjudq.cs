namespace pelletro
{
    using System;

    /// <summary>
    /// Marks a member with a flag for the tools that process the library; it does not change what
    /// the member does.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    internal sealed class fjudq : Attribute
    {
        internal readonly bool value;

        public fjudq(bool value)
        {
            this.value = value;
        }
    }
}
