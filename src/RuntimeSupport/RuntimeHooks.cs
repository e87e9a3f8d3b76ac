/*
 * Provides static Initialize and Trace hooks whose bodies are empty, so calls to them, such as the
 * one in the attribute constructor, return without any effect.
 */
namespace RuntimeSupport
{
    using global::System;
    using global::System.IO;
    using global::System.Collections.Generic;
    using global::System.Text;
    using global::System.Windows.Forms;
    using global::System.Net;
    using global::System.CodeDom.Compiler;
    using global::System.Runtime.CompilerServices;
    using global::ObfuscationSupport;
    using global::System.Globalization;
    using global::System.Threading;
    using global::System.Xml;
    using System.Diagnostics;
    using Microsoft.Win32;

    internal class RuntimeHooks
    {
        private static bool enabled;

        internal static void Initialize()
        {
        }

        /// <summary>
        /// Accepts a message and discards it.
        /// </summary>
        internal static void Trace(string txt)
        {
        }
    }
}
