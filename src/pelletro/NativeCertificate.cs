using System;
using System.Runtime.InteropServices;
using Rebex;
using Rebex.Security.Certificates;

namespace pelletro
{
	/// <summary>
	/// Represents a certificate backed by a native certificate context.
	/// </summary>
	internal class NativeCertificate
	{
		private readonly byte[] rawData;
		private readonly ParsedCertificate publicKey;
		private IntPtr certContext;

		/// <summary>
		/// Gets the native certificate context.
		/// </summary>
		/// <value>
		/// Handle of the native certificate context.
		/// </value>
        public IntPtr Handle => certContext;

		/// <summary>
		/// Gets the public key associated with this certificate.
		/// </summary>
        public ParsedCertificate PublicKey => publicKey;

		/// <summary>
        /// Returns the certificate as an array of bytes.
        /// </summary>
        /// <returns>
        /// An array of bytes that represents the certificate.
        /// </returns>
		public byte[] GetRawCertData()
		{
			// Callers get what ByteArrayHelper.CloneArray returns for the stored bytes, not the field itself.
			return ByteArrayHelper.CloneArray(rawData);
		}

        /// <summary>
        /// Copies the encoded data referenced by a native certificate context.
        /// </summary>
        /// <returns>
        /// An array of bytes with the encoded data.
        /// </returns>
		private static byte[] ReadEncodedData(IntPtr certContext)
		{
            if (certContext == IntPtr.Zero)
            {
                // A zero handle means the native call that created the context failed.
                throw new ArgumentException("Certificate is invalid. Null is returned from CAPI.");
            }

		    // Reads the length field two pointer sizes into the context, then the data pointer one
		    // pointer size in; the offsets shift with 32- versus 64-bit pointers.
		    int length = Marshal.ReadInt32(certContext, 2 * IntPtr.Size);
		    IntPtr data = MemoryBlock.ReadIntPtr(certContext, IntPtr.Size);

		    byte[] encodedValue = new byte[length];
		    Marshal.Copy(data, encodedValue, 0, length);
		    return encodedValue;
		}

		/// <summary>
		/// Releases the native certificate context.
		/// </summary>
        private void Finalize(bool disposing)
        {
			// The handle is zeroed in finally even if freeing throws, so a later Dispose or the
			// finalizer never frees it twice.
			try
			{
				if (certContext != IntPtr.Zero)
					CertificateNativeMethods.CertFreeCertificateContext(certContext);
			}
			finally
			{
				certContext = IntPtr.Zero;
			}            
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="NativeCertificate"/> class.
        /// </summary>
        public void Dispose()
        {
            Finalize(true);
            // After explicit disposal the finalizer has nothing left to free.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destroys the current instance of the <see cref="NativeCertificate"/> class.
        /// </summary>
        ~NativeCertificate()
        {
            Finalize(false);
        }
	}
}
