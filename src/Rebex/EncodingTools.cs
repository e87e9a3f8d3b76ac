namespace Rebex
{
	using System;
	using System.Text;

	/// <summary>
	/// The text encodings the library reads and writes protocol data with.
	/// </summary>
	internal static class EncodingTools
	{
		internal static Encoding ASCII
		{
			get { return Encoding.ASCII; }
		}

		/// <summary>
		/// The runtime's encoding of that name. A name the runtime lacks (the device has few code
		/// pages) gets a one-byte-per-char encoding of bytes 0-255, with other chars as '?'.
		/// </summary>
		internal static Encoding GetEncoding(string name)
		{
			try
			{
				return Encoding.GetEncoding(name);
			}
			catch (ArgumentException)
			{
				return new pelletro.SingleByteEncoding(name, name, 28591, 255);
			}
			catch (NotSupportedException)
			{
				return new pelletro.SingleByteEncoding(name, name, 28591, 255);
			}
		}

		internal static Encoding Default
		{
			get { return Encoding.Default; }
		}

		internal static Encoding UTF8
		{
			get { return Encoding.UTF8; }
		}

		/// <summary>
		/// ISO-8859-1: each byte is the character of the same code, so no byte is lost or
		/// replaced.
		/// </summary>
		internal static Encoding Latin1
		{
			get { return Encoding.GetEncoding(28591); }
		}
	}
}
