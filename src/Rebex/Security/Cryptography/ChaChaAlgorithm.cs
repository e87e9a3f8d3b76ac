namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Which ChaCha20 implementation to create: Default and ChaChaSoft give the managed one.
	/// </summary>
	internal enum ChaChaAlgorithm
	{
		Default,
		ChaChaSoft,
		ChaChaIntel,
		ChaChaArm,
	}
}
