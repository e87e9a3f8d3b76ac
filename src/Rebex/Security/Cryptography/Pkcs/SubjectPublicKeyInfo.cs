/*
 * Hidden from editors, this subclass of PublicKeyInfo adds no members of its own. Its public
 * constructors are obsolete with the error flag set, so any code calling them fails to compile,
 * while the RSA and DSA overloads hand their parameters straight to the base.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;
namespace Rebex.Security.Cryptography.Pkcs
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SubjectPublicKeyInfo : PublicKeyInfo
    {
        [EditorBrowsable(EditorBrowsableState.Never), Obsolete("This class has been deprecated and will be removed. Use PublicKeyInfo class instead.", true)]
        public SubjectPublicKeyInfo()
        {
        }

        /// <summary>
        /// The bool is never read; it only gives a signature distinct from the obsolete
        /// parameterless constructor, so code in this assembly can still create instances.
        /// </summary>
        internal SubjectPublicKeyInfo(bool dummy)
        {
        }

        [Obsolete("This class has been deprecated and will be removed. Use PublicKeyInfo class instead.", true), EditorBrowsable(EditorBrowsableState.Never)]
        public SubjectPublicKeyInfo(RSAParameters parameters)
            : base(parameters)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never), Obsolete("This class has been deprecated and will be removed. Use PublicKeyInfo class instead.", true)]
        public SubjectPublicKeyInfo(DSAParameters parameters)
            : base(parameters)
        {
        }
    }
}
