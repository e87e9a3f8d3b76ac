namespace pelletro
{
    using System;

    /// <summary>
    /// Marks a member as to be shown (true) or hidden (false) in the documentation.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    internal sealed class fjudqAttribute : Attribute
    {
        public fjudqAttribute(bool visible)
        {
        }
    }
}
