namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// ILDASM을 통한 역콤파일 방지
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class SuppressIldasmAttribute : Attribute
    {
        /// <summary>
        /// Runs only when reflection creates the attribute, not when the assembly loads.
        /// </summary>
        public SuppressIldasmAttribute()
        {
            Bootstrapper.Initialize();
        }
    }
}
