namespace pelletro
{
	/// <summary>
	/// A block cipher keyed once: fljbs encrypts and fcrlu decrypts one block from input to
	/// output (the two may be the same place).
	/// </summary>
	internal interface virhz
	{
		void fljbs(byte[] input, int inputOffset, byte[] output, int outputOffset);

		void fcrlu(byte[] input, int inputOffset, byte[] output, int outputOffset);
	}
}
