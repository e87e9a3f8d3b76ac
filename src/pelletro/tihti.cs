namespace pelletro
{
    using System;

    /// <summary>
    /// Marks code that runs only on the named platform.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
    internal sealed class tihtiAttribute : Attribute
    {
        public tihtiAttribute(string platformName)
        {
        }
    }
}
