using System;
using System.Net.Sockets;
using System.Globalization;

using Rebex.IO;
using Rebex.Net.Mime;
using Rebex.Net.Dns;

namespace Rebex.Net
{
	/// <summary>
	/// This class represents the Daytime client.
	/// The value it returns is the date and time at the server.
	/// </summary>
	/// <example>
	/// [C#]
	/// <code>
	/// using System;
	/// using Rebex.Net;
	///
	/// class Program
	/// {
	/// 	static void Main(string[] args)
	/// 	{
	/// 		Daytime daytime = new Daytime("time.example");
	/// 		DateTime time = daytime.GetTime();
	///
	/// 		Console.WriteLine(time);
	/// 	}
	/// }
	/// </code>
	/// 
	/// </example>
	public class Daytime: TimeBase
	{
		#region Constructor

		/// <summary>
		/// Initializes an instance of the <see cref="Daytime"/> class.
		/// </summary>
		/// <param name="serverName">Name of the server that holds the time (a host name, an IP address or a HOSTS entry).</param>
		public Daytime (string serverName) : this(serverName, DefaultPort)
		{
		}

		/// <summary>
		/// Initializes an instance of the <see cref="Daytime"/> class and specifies the server port to use.
		/// </summary>
		/// <param name="serverName">Name of the server that holds the time (a host name, an IP address or a HOSTS entry).</param>
		/// <param name="serverPort">Port on the server which holds the time.</param>
		public Daytime(string serverName, int serverPort) : base(serverName, serverPort)
		{
		}

		#endregion

		#region Base

		/// <summary>
		/// Default server port that is used to obtain a time - port 13.
		/// </summary>
		public const int DefaultPort = 13;

		#endregion

		#region Other fields and properties

		/// <summary>
		/// Gets or sets a value indicating whether the TCP should be used to transfer time information.
		/// </summary>
		/// <value>
		/// <b>true</b> if the TCP should be used to transfer time information, otherwise <b>false</b>.
		///  By default <b>true</b>.
		/// </value>
		public bool UseTcp
		{
			get { return useTcp; }
			set { useTcp = value; }
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Reads a single reply of at most 1024 bytes as ASCII; a reply split across several
		/// receives is parsed from its first piece only.
		/// </summary>
		internal override DateTime ReceiveTime(Socket socket)
		{
			Byte[] bytes = new Byte[1024];

			Int32 length = this.Receive(socket, bytes, null);
			String sResponse = EncodingTools.ASCII.GetString(bytes, 0, length);

			return Parse(sResponse);
		}

		#endregion

		#region Synchronize static method

		/// <summary>
		/// Gets the current date and time from the specified <paramref name="serverName"/> and
		/// specified <paramref name="serverPort"/> and uses it to update the system clock time.
		/// </summary>
		/// <param name="serverName">Name of the server that holds the time (a host name, an IP address or a HOSTS entry).</param>
		/// <param name="serverPort">Port on the server which holds the time.</param>
		/// <param name="useTcp">If set to <b>true</b> then the TCP should be used to transfer time information.</param>
		public static void SynchronizeSystemClock(string serverName, int serverPort, bool useTcp)
		{

			Daytime daytime = new Daytime(serverName, serverPort);
			daytime.UseTcp = useTcp;
			daytime.SynchronizeSystemClock();
		}

		/// <summary>
		/// Gets the current date and time from the specified <paramref name="serverName"/> and
		/// specified <paramref name="serverPort"/> and uses it to update the system clock time.
		/// </summary>
		/// <param name="serverName">Name of the server that holds the time (a host name, an IP address or a HOSTS entry).</param>
		/// <param name="serverPort">Port on the server which holds the time.</param>
		public static void SynchronizeSystemClock(string serverName, int serverPort)
		{
			SynchronizeSystemClock(serverName, serverPort, true);
		}

		/// <summary>
		/// Gets the current date and time from the specified <paramref name="serverName"/> and
		/// uses it to update the system clock time.
		/// </summary>
		/// <param name="serverName">Name of the server that holds the time (a host name, an IP address or a HOSTS entry).</param>
		public static void SynchronizeSystemClock(string serverName)
		{
			SynchronizeSystemClock(serverName, DefaultPort);
		}

		#endregion

		#region Helper methods and data

		// a daytime response is cut at the first '\r', '\n' or null character
		private static char[] ending = { '\r', '\n', '\0' };

		// returns -1 on failure
		private static int ParseInt32(string s)
		{
			// More than four characters is rejected so int.Parse cannot overflow; the result is
			// always between 0 and 9999.
			if (s.Length == 0 || s.Length > 4)
				return -1;

			// must contain digits only
			for (int i = 0; i < s.Length; i++)
				if (!Char.IsDigit(s[i]))
					return -1;

			// try to parse the number
			return int.Parse(s, CultureInfo.InvariantCulture);
		}

		// returns null on failure
		private static TimeSpan? ParseTimeZone(string s)
		{
			// Only the "+hhmm" or "-hhmm" form is accepted, for example "-0130" gives minus 1 hour
			// 30 minutes.
			if (s.Length != 5)
				return null;

			bool subtract = false;
			if (s[0] == '-') subtract = true;
			else if (s[0] != '+')
				return null;

			int hours = ParseInt32(s.Substring(1, 2));
			int minutes = ParseInt32(s.Substring(3, 2));
			if (hours < 0 || hours > 23)
				return null;
			if (minutes < 0 || minutes > 59)
				return null;

			TimeSpan tz = new TimeSpan(hours, minutes, 0);
			if (subtract)
				tz = tz.Negate();

			return tz;
		}

		// returns 0 on failure
		private static int TryParseDayOfWeek(string s)
		{
			if (s.Length < 3)
				return 0;

			// Only the first three letters matter, so "Monday" and "mon" both give 1.
			s = s.Substring(0, 3).ToLower(CultureInfo.InvariantCulture);
			switch (s)
			{
				case "mon":
					return 1;
				case "tue":
					return 2;
				case "wed":
					return 3;
				case "thu":
					return 4;
				case "fri":
					return 5;
				case "sat":
					return 6;
				case "sun":
					return 7;
			}
			return 0;
		}

		// returns 0 on failure
		private static int TryParseMonth(string s)
		{
			if (s.Length < 3)
				return 0;

			s = s.Substring(0, 3).ToLower(CultureInfo.InvariantCulture);
			switch (s)
			{
				case "jan":
					return 1;
				case "feb":
					return 2;
				case "mar":
					return 3;
				case "apr":
					return 4;
				case "may":
					return 5;
				case "jun":
					return 6;
				case "jul":
					return 7;
				case "aug":
					return 8;
				case "sep":
					return 9;
				case "oct":
					return 10;
				case "nov":
					return 11;
				case "dec":
					return 12;
			}
			return 0;
		}

		// returns null on failure
		private static DateTime? TryParseDate(string s)
		{
			// Only the "yy-mm-dd" form is accepted and the year is always placed in 2000-2099; the
			// day is not checked against the length of the month.
			if (s.Length != 8)
				return null;

			string[] parts = s.Split('-');
			if (parts.Length != 3)
				return null;

			int year = ParseInt32(parts[0]);
			int month = ParseInt32(parts[1]);
			int day = ParseInt32(parts[2]);
			if (year < 0 || year > 99)
				return null;
			if (month < 1 || month > 12)
				return null;
			if (day < 1 || day > 31)
				return null;

			return new DateTime(2000 + year, month, day);
		}

		// return double.NaN on failure
		private static double TryParseDouble(string s)
		{
			// Needs exactly one dot with digits of up to four characters on both sides, for
			// example "12.5".
			string[] parts = s.Split('.');
			if (parts.Length != 2)
				return double.NaN;

			int sec = ParseInt32(parts[0]);
			int ms = ParseInt32(parts[1]);
			if (sec < 0 || sec > 999)
				return double.NaN;
			if (ms < 0)
				return double.NaN;

			return double.Parse(s, CultureInfo.InvariantCulture);
		}

		private static bool TryParseTime(string s, out TimeSpan time, out string unparsed)
		{
			time = TimeSpan.Zero;
			// Colons and dashes both separate fields, so a fourth field after a dash is passed
			// back through unparsed.
			string[] parts = s.Split(':', '-');
			if (parts.Length == 4)
				unparsed = parts[3];
			else
				unparsed = null;
			if (parts.Length < 3 || parts.Length > 4)
				return false;

			int h = ParseInt32(parts[0]);
			int m = ParseInt32(parts[1]);
			int s_ = ParseInt32(parts[2]);

			if (h < 0 || h > 23)
				return false;
			if (m < 0 || m > 59)
				return false;
			if (s_ < 0 || s_ > 59)
				return false;

			time = new TimeSpan(h, m, s_);
			return true;
		}

		/// <summary>returns int.MinValue on failure</summary>
		private static int TryParseTimeOffset(string daytime)
		{
			// remove comment, for example "+01:00 (Central Europe Standard Time)"
			int index = daytime.IndexOf('(');
			// Text from '(' onward is a comment and is dropped before the zone name is matched.
			if (index >= 0)
				daytime = daytime.Substring(0, index);
			daytime = daytime.ToUpper(CultureInfo.InvariantCulture);
			switch (daytime)
			{
				case "GMT":
				case "Z":
				case "UT":
					return 0;
				case "EDT":
					return -4;
				case "EST":
				case "CDT":
					return -5;
				case "CST":
				case "MDT":
					return -6;
				case "MST":
				case "PDT":
					return -7;
				case "PST":
					return -8;
				case "A":
					return 1;
				case "N":
					return -1;
			}
			return int.MinValue;
		}
		#endregion

		#region Static parser

		/// <summary>
		/// Parses passed daytime instance to DateTime (according to Daytime Protocol: http://tools.ietf.org/html/rfc867).
		/// </summary>
		public static DateTime Parse(string daytime)
		{
			// Cut only when the terminator is past index 0; a reply that starts with "\r" keeps
			// its whole text and the empty or "\r\n" tokens are skipped below.
			int endingAt = daytime.IndexOfAny(ending);
			if (endingAt > 0)
				daytime = daytime.Substring(0, endingAt);

			// Tokens are filled in by position: the first free number is the day, the next is the
			// year, and a date such as "24-05-17" supplies all three at once.
			string[] tokens = daytime.Split(new char[] { ',', ' ' });

			int day = 0;
			int month = 0;
			int year = -1;
			TimeSpan? time = null;
			double msec = 0.0;
			TimeSpan? timeZone = null;

			bool unknown = false;

			foreach (string token in tokens)
			{
				string part = token;

				if (part.Length == 0 || part.StartsWith("\r\n") || part == "UTC") // just ignore
					continue;

				// try to parse number
				int number = ParseInt32(part);
				if (number >= 0)
				{
					// try to parse number - day of the month
					if (day == 0)
					{
						if (number < 1 || number > 31)
						{
							unknown = true;
							break;
						}
						day = number;
						continue;
					}

					// try to parse number - year
					if (year == -1)
					{
						// Two-digit years map to 1950-2049, for example 24 gives 2024 and 87 gives
						// 1987; four-digit years must lie in 1950-2999.
						if (number >= 3000)
						{
							unknown = true;
							break;
						}
						else if (number < 100)
						{
							// this covers all possible year values (1950 - 2049) in top century
							// numbers 50-99 are parsed as 1950-1999
							// numbers 0-49 are parsed as 2000-2049
							if (number < 50)
								number += 2000;
							else
								number += 1900;
						}
						// 1900s are unacceptable
						else if (number < 1950)
						{
							unknown = true;
							break;
						}
						year = number;
						continue;
					}

					// other numbers up to 99 are ignored, larger ones are unknown
					if (number < 0 || number > 99)
					{
						// ParseInt32 never returns a number above 9999, so the bound here rejects
						// values of 100 to 9999 once day and year are taken.
						unknown = true;
						break;
					}
					continue;
				}

				if (month == 0)
				{
					// try to parse month
					int monthTemp = TryParseMonth(part);
					if (monthTemp > 0)
					{
						month = monthTemp;
						continue;
					}

					// try to parse date
					if (year == -1 && day == 0)
					{
						DateTime? date = TryParseDate(part);
						if (date != null)
						{
							year = date.Value.Year;
							month = date.Value.Month;
							day = date.Value.Day;
							continue;
						}
					}
				}

				// try to parse time
				if (time == null)
				{
					TimeSpan timeTemp;
					string unparsed;
					if (TryParseTime(part, out timeTemp, out unparsed))
					{
						time = timeTemp;
						// A time written as "hh:mm:ss-xx" leaves "xx" for the offset and zone
						// checks that follow.
						if (unparsed == null)
							continue;
						else
							part = unparsed;
					}
				}

				// try to parse time offset
				if (timeZone == null)
				{
					// Named zones give whole hours only; "EST" gives -5, so 10:00 EST becomes
					// 15:00 UTC.
					int offs = TryParseTimeOffset(part);
					if (offs > int.MinValue)
					{
						timeZone = new TimeSpan(offs, 0, 0);
						continue;
					}
				}

				if (timeZone == null)
				{
					// try to parse time zone
					timeZone = ParseTimeZone(part);
					if (timeZone != null)
						continue;
				}

				// try to parse decimal part of seconds
				double msecTemp = TryParseDouble(part);
				if (!double.IsNaN(msecTemp))
					msec = msecTemp;
				else
				{
					// try to parse day of the week (ignore value)
					number = TryParseDayOfWeek(part);
					// Anything that is neither a number, month, date, time, zone nor weekday name
					// makes the whole reply rejected.
					if (number <= 0)
					{
						unknown = true;
						break;
					}
				}
			}

			if (unknown || year == -1 || month == 0 || day == 0)
			{
				// Line breaks are escaped so the message stays on one line.
				throw new TimeException(String.Format("Unknown time \"{0}\" format.", daytime.Replace("\r\n", "\\r\\n").Replace("\n", "\\n")));
			}
			else if (timeZone == null)
			{
				// Without a zone the value is returned as it was written, with kind Unspecified.
				DateTime result = new DateTime(year, month, day, 0, 0, 0, DateTimeKind.Unspecified);
				if (time != null)
					result = result.Add(time.Value);

				result = result.AddMilliseconds(msec);

				return result;
			}
			else
			{
				DateTime result = new DateTime(year, month, day, 0, 0, 0, DateTimeKind.Utc);
				if (time != null)
					result = result.Add(time.Value);

				// Subtracting the offset turns server local time into UTC, for example 12:00 with
				// "+0100" gives 11:00 UTC, which is then shown in local time.
				result = result.Add(-timeZone.Value);
				result = result.AddMilliseconds(msec);

				return result.ToLocalTime();
			}
		}

		#endregion
	}

}
