namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Public key algorithms.
	/// </summary>
	public class AsymmetricKeyAlgorithm
	{
		/// <summary>
		/// Whether signatures of the algorithm can be verified; elliptic curve keys need a named
		/// curve.
		/// </summary>
		public static bool IsSupported(AsymmetricKeyAlgorithmId algorithm, string curve, int keySize)
		{
			switch (algorithm)
			{
				case AsymmetricKeyAlgorithmId.RSA:
				case AsymmetricKeyAlgorithmId.DSA:
					return true;
				case AsymmetricKeyAlgorithmId.ECDsa:
					return curve != null;
				default:
					return false;
			}
		}
	}
}
