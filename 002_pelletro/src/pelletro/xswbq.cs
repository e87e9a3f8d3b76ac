namespace pelletro
{
	/// <summary>
	/// A sequence of items viewed in place (implemented by lefum).
	/// </summary>
	internal interface xswbq<T>
	{
	}
}
