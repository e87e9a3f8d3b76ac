namespace pelletro
{
    using System;
    using System.Reflection;

    /// <summary>
    /// The methods of a custom key provider object, found by name; a method the object lacks is
    /// null.
    /// </summary>
    internal sealed class pkwdg
    {
        /// <summary>LoadPrivateKey(byte[]).</summary>
        public readonly MethodBase fbpgj;
        /// <summary>LoadECPrivateKey(byte[]).</summary>
        public readonly MethodBase xxyto;
        /// <summary>LoadPublicKey(byte[]).</summary>
        public readonly MethodBase ihuyx;
        /// <summary>GetPublicKey().</summary>
        public readonly MethodBase hywft;
        /// <summary>GetPrivateKey().</summary>
        public readonly MethodBase jrtkn;
        /// <summary>SignHash(byte[]).</summary>
        [Obsolete("Raw key operations are kept for older providers.")]
        public readonly MethodBase juqjk;
        /// <summary>VerifyHash(byte[], byte[]).</summary>
        [Obsolete("Raw key operations are kept for older providers.")]
        public readonly MethodBase rsyxw;
        /// <summary>SignMessage(byte[]).</summary>
        [Obsolete("Raw key operations are kept for older providers.")]
        public readonly MethodBase lndsc;
        /// <summary>VerifyMessage(byte[], byte[]).</summary>
        [Obsolete("Raw key operations are kept for older providers.")]
        public readonly MethodBase ikujn;
        /// <summary>Decrypt(byte[]).</summary>
        [Obsolete("Raw key operations are kept for older providers.")]
        public readonly MethodBase sjabz;
        /// <summary>Dispose().</summary>
        public readonly MethodBase fvrrx;

        public pkwdg(Type type)
        {
            fbpgj = Find(type, "LoadPrivateKey", typeof(byte[]));
            xxyto = Find(type, "LoadECPrivateKey", typeof(byte[]));
            ihuyx = Find(type, "LoadPublicKey", typeof(byte[]));
            hywft = Find(type, "GetPublicKey");
            jrtkn = Find(type, "GetPrivateKey");
#pragma warning disable CS0618
            juqjk = Find(type, "SignHash", typeof(byte[]));
            rsyxw = Find(type, "VerifyHash", typeof(byte[]), typeof(byte[]));
            lndsc = Find(type, "SignMessage", typeof(byte[]));
            ikujn = Find(type, "VerifyMessage", typeof(byte[]), typeof(byte[]));
            sjabz = Find(type, "Decrypt", typeof(byte[]));
#pragma warning restore CS0618
            fvrrx = Find(type, "Dispose");
        }

        /// <summary>
        /// Calls the method on the provider object; an exception the method throws is passed on
        /// as it is.
        /// </summary>
        public object zvxya(object instance, MethodBase method, object[] args)
        {
            try
            {
                return method.Invoke(instance, args);
            }
            catch (TargetInvocationException error)
            {
                throw error.InnerException;
            }
        }

        private static MethodBase Find(Type type, string name, params Type[] parameters)
        {
            return type.GetMethod(name, BindingFlags.Public | BindingFlags.Instance, null, parameters, null);
        }
    }
}
