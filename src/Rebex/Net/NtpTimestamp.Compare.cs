using System;

namespace Rebex.Net
{
	public partial struct NtpTimestamp
	{
		/// <summary>
		/// Orders timestamps as the comparison operators do; an unset timestamp comes first.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (!(obj is NtpTimestamp))
				throw new ArgumentException("Object must be of type NtpTimestamp.", "obj");
			return this.raw.CompareTo(((NtpTimestamp)obj).raw);
		}
	}

	public partial struct NtpTimestampDifference
	{
		public int CompareTo(object obj)
		{
			if (!(obj is NtpTimestampDifference))
				throw new ArgumentException("Object must be of type NtpTimestampDifference.", "obj");
			return this.difference.CompareTo(((NtpTimestampDifference)obj).difference);
		}
	}
}
