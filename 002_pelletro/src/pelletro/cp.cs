namespace pelletro
{
	/// <summary>
	/// The place of a certificate in the chain being validated.
	/// </summary>
	internal enum cp
	{
		EndEntity,
		Intermediate,
		Root,
	}

	/// <summary>
	/// Which certificates of a chain get a revocation lookup.
	/// </summary>
	internal enum mbafv
	{
		/// <summary>The root and the whole chain.</summary>
		emrut,
		/// <summary>The chain without its root.</summary>
		rmdrr,
		/// <summary>The end entity only.</summary>
		jqnht,
	}
}
