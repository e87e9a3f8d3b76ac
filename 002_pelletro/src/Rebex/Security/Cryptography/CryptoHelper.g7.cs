namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Cryptography settings of the library.
	/// </summary>
	internal static partial class CryptoHelper
	{
		/// <summary>
		/// True when the system allows only FIPS-validated algorithms.
		/// </summary>
		internal static bool FipsMode
		{
			get { return System.Security.Cryptography.CryptoConfig.AllowOnlyFipsAlgorithms; }
		}
	}
}
