using Rebex.Security.Cryptography;

namespace pelletro
{
	/// <summary>
	/// Implements 384-bit HMAC-SHA384 message authentication code (MAC).
	/// </summary>
	/// <remarks>
	/// The general theory of HMACs is developed in RFC2104.
	/// HMACs can be used with any iterated cryptographic hash function to build a MAC. 
	/// HMACs do not require any changes to the underlying hash function when the function is used as a black box. 
	/// Thus, existing hardware and software implementations of the hash function can be used to build HMACs.
	/// </remarks>
	class HMACSHA384 : KeyedHashAlgorithm
	{
		const int HASH_SIZE = 384;
		/// <summary>
		/// Output length in bytes, 384 bits / 8 == 48. It is passed to MakeHMAC and sizes the array
		/// HashFinal returns.
		/// </summary>
		const int BLOCK_SIZE = 48;

		readonly byte[] keydata;
		HmacSha2.State hash;
		
		public HMACSHA384 (byte[] key)
		{
			// A null key is rejected.
			if (key == null)
				throw new System.ArgumentNullException ("key");
			this.keydata = key;
			Init ();
		}

		// Get the hash size in bits.
		public override int HashSize
		{
			get {
				return HASH_SIZE;
			}
		}

		// Process another block of data.
		protected override void HashCore (byte[] array, int ibStart, int cbSize)
		{
			HmacSha2.Compute (ref hash, ArrayViewFactory.FromRange (array, ibStart, cbSize));
		}

		// Compute and return HMAC value.
		protected override byte[] HashFinal ()
		{
			byte[] retval = new byte[BLOCK_SIZE];
			HmacSha2.SafeGet (ref hash, (ArrayView<byte>) retval);
			return retval;
		}

		// Initialize the hash for a computation.
		public override void Initialize ()
		{
			Init ();
		}

		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
			// This runs after the base dispose has wiped KeyValue, so both the key and the running
			// HMAC state get cleared.
			hash.Clear ();
		}

		void Init ()
		{
			// The old state is cleared before a fresh keyed state replaces it, both on
			// construction and on every Initialize.
			hash.Clear ();
			hash = HmacSha2.MakeHMAC ((ArrayView<byte>) keydata, BLOCK_SIZE);
		}
	}
}
