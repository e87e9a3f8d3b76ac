/*
 * Declares an attribute that may be placed only on methods and carries three public boolean flags.
 */
using System;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using System.Diagnostics.SymbolStore;

namespace pelletro
{
    [global::System.AttributeUsage(AttributeTargets.Method)]
    internal class MethodFlagsAttribute : Attribute
    {
        public bool FirstFlag;

        public bool SecondFlag;

        public bool ThirdFlag;

        public MethodFlagsAttribute()
        {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            // Each flag stays false unless a usage site sets it as a named argument.
            this.FirstFlag = false;
            this.SecondFlag = false;
            this.ThirdFlag = false;
        }
    }
}
