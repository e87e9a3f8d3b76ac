namespace pelletro
{
	/// <summary>
	/// The Argon2 variants, numbered as in RFC 9106.
	/// </summary>
	internal enum zsumj
	{
		Argon2d = 0,
		Argon2i = 1,
		Argon2id = 2,
	}
}
