/*
 * Declares an internal sealed attribute that holds three Boolean flags. It may be applied several
 * times to assemblies, types, members, parameters and delegates, and derived types do not inherit
 * it. Its constructor calls RuntimeHooks.Initialize and then sets all three flags to true.
 */
namespace ObfuscationSupport
{
    using global::System;
    using global::System.Runtime.InteropServices;
    using global::RuntimeSupport;

    [ComVisible(true)]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = true, Inherited = false)]
    [Obfuscation(Exclude = true, ApplyToMembers = true, StripAfterObfuscation = true)]
    internal sealed class ObfuscationAttribute : Attribute
    {
        private bool applyToMembers;
        private bool exclude;
        private bool stripAfterObfuscation;

        public bool ApplyToMembers
        {
            get { return applyToMembers; }
            set { applyToMembers = value; }
        }

        public bool Exclude
        {
            get { return exclude; }
            set { exclude = value; }
        }

        public bool StripAfterObfuscation
        {
            get { return stripAfterObfuscation; }
            set { stripAfterObfuscation = value; }
        }

        /// <summary>
        /// If an application of the attribute gives no named arguments, all three flags stay true;
        /// any named arguments overwrite them after this constructor runs.
        /// </summary>
        public ObfuscationAttribute()
        {
            RuntimeHooks.Initialize();
            applyToMembers = true;
            exclude = true;
            stripAfterObfuscation = true;
        }
    }
}
