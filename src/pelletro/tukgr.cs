namespace pelletro
{
	/// <summary>
	/// An authenticated cipher transform: block sizes, the IV and the additional data, and the
	/// data transform itself.
	/// </summary>
	internal interface tukgr
	{
		bool fashe { get; }

		bool yptbw { get; }

		int InputBlockSize { get; }

		int woxqi { get; }

		void SetIV(byte[] iv);

		void SetAdditionalData(byte[] data);

		byte[] rpaxe(byte[] input, int offset, int count);

		int betyf(byte[] input, int inputOffset, int count, byte[] output, int outputOffset);
	}

	/// <summary>
	/// The encrypting side: WriteTag writes the authentication tag.
	/// </summary>
	internal interface orlwn : tukgr
	{
		int WriteTag(byte[] output, int offset);
	}

	/// <summary>
	/// The decrypting side: SetExpectedTag sets the tag the data must match.
	/// </summary>
	internal interface vxoin : tukgr
	{
		void SetExpectedTag(byte[] tag, int offset, int count);
	}
}
