namespace pelletro
{
    using System;

    /// <summary>
    /// Marks a field of a value type that holds its state; it carries no data and changes nothing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class vxpozAttribute : Attribute
    {
    }
}
