using System;

namespace Rebex.Net
{
	/// <summary>
	/// Represents an error that occurs while attemting to retrieve a time.
	/// </summary>
	public class TimeException : Exception
	{
		/// <summary>
		/// Constructors are internal, so these exceptions are only raised by this library.
		/// </summary>
		internal TimeException(string msg) : base(msg)
		{
		}

		internal TimeException(string msg, Exception e)
			: base(msg, e)
		{
		}
	}

}
