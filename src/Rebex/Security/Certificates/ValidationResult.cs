using System;
using System.Security.Cryptography.X509Certificates;

namespace Rebex.Security.Certificates
{
    /// <summary>
    /// Represents certificate validation errors.
    /// </summary>
    public class ValidationResult
    {
        /// <summary>
        /// Holds ValidationStatus flags as bits; UpdateStatus ORs new flags in.
        /// </summary>
        private long status;
        private bool valid;
        private int error;

        /// <summary>
        /// Gets the bitwise combination of certificate validation status codes.
        /// </summary>
        /// <value>
        /// Bitwise combination of certificate validation status codes. 
        /// </value>
        public ValidationStatus Status
        {
            get { return (ValidationStatus)status; }
        }

        /// <summary>
        /// Gets a value indicating whether a validated certificate chain is valid.
        /// </summary>
        /// <value>
        /// true if the validated certificate chain is valid, false otherwise.
        /// </value>
        public bool Valid
        {
            get { return this.valid; }
        }

        /// <summary>
        /// [Obsolete] Gets the error code. Use NativeErrorCode instead.
        /// </summary>
        [Obsolete("ErrorCode property has been deprecated and will be removed. Use NativeErrorCode instead.", true)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [pelletro.fjudq(false)]
        public int ErrorCode => 0;

        /// <summary>
        /// Gets the native error code. This is the result of native validation methods such as the CertVerifyCertificateChainPolicy method.
        /// </summary>
        /// <value>
        /// The native error code.
        /// </value>
        public int NativeErrorCode
        {
            get { return error; }
        }

        internal ValidationResult(bool valid, long status, int errorCode)
        {
            this.valid = valid;
            this.status = status;
            this.error = errorCode;
        }

        /// <summary>
        /// Initializes a new instance of the <b>ValidationResult</b> class.
        /// </summary>
        /// <param name="status">Validation status</param>
        public ValidationResult(ValidationStatus status)
            : this(status == ValidationStatus.Ok, (long)status, 0)
        {
        }

        /// <summary>
        /// Combines a later check into this result: validity can only drop from true to false, and
        /// status bits only accumulate, so earlier failures are never cleared.
        /// </summary>
        internal void UpdateStatus(bool valid, long status)
        {
            this.valid &= valid;
            this.status |= status;
        }
    }
}
