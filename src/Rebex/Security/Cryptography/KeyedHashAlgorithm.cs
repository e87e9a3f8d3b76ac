using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
	public abstract class KeyedHashAlgorithm : HashAlgorithm
	{
		// Algorithm key
		protected byte[] KeyValue;
		
		// Create a new HMAC or MAC instance.
		protected KeyedHashAlgorithm () : base ()
		{
		}

		// Wipes the key and releases resources
		protected override void Dispose (bool disposing)
		{
			// Clearing before dropping the reference leaves no key bytes in this array once
			// disposed. A second dispose finds null and skips this step.
			if (this.KeyValue != null) {
				Array.Clear (this.KeyValue, 0, this.KeyValue.Length);
				this.KeyValue = null;
			}
			base.Dispose (disposing);
		}
		
		// HMAC/MAC key property.
		public virtual byte[] Key {
			get {
				return (byte[]) this.KeyValue.Clone ();
			}
			// State is nonzero while a computation is under way, so the key stays fixed until the
			// hash is finished or reset.
			set {
				if (this.State != 0)
					throw new CryptographicException (Strings.CannotChangeKey);
				// Keep a safe copy of the key.
				this.KeyValue = (byte[]) value.Clone ();
			}
		}
	}
}
