namespace pelletro
{
	/// <summary>
	/// The place of a certificate in the chain being validated.
	/// </summary>
	internal enum CertificatePosition
	{
		EndEntity,
		Intermediate,
		Root,
	}

	/// <summary>
	/// Which certificates of a chain get a revocation lookup.
	/// </summary>
	internal enum RevocationCheckScope
	{
		/// <summary>The root and the whole chain.</summary>
		RootAndChain,
		/// <summary>The chain without its root.</summary>
		ChainWithoutRoot,
		/// <summary>The end entity only.</summary>
		EndEntityOnly,
	}
}
