using System;

namespace Rebex.Net
{
	/// <summary>
	/// Represents an error that occured while attemting to retrieve a time from
	/// a server using the Network Time Protocol.
	/// </summary>
	public class NtpException : TimeException
	{
		/// <summary>
		/// Derives from TimeException, so callers catching TimeException also get NTP errors.
		/// </summary>
		internal NtpException(string msg)
			: base(msg)
		{
		}

		internal NtpException(string msg, Exception inner)
			: base(msg, inner)
		{
		}
	}
}
