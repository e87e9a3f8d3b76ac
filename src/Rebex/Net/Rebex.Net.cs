/*
 * Implements NTP timestamp and time-difference arithmetic, the clock offset of an NTP response,
 * setting the Windows system clock, and a client for the port-37 time protocol. NtpTimestamp keeps
 * the 64-bit NTP seconds-and-fraction value shifted by 2^63, so plain unsigned comparison orders
 * times across the 32-bit seconds rollover, and it reserves a raw value of zero to mean unset.
 * Subtracting timestamps gives an NtpTimestampDifference, a signed decimal count of 2^-32 second
 * units, and NtpResponse combines four such timestamps into an offset. SystemClock turns a
 * timestamp, or the current time plus an offset, into a UTC SYSTEMTIME and passes it to Win32
 * SetSystemTime. Time reads four big-endian bytes of seconds from a socket and converts them to
 * local time.
 */
#pragma warning disable 1591
#pragma warning disable 0419
using System;
using System.Windows.Forms;
using System.Text;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Resources;

using Rebex;
using Rebex.Net;



namespace Rebex.Net
{
	/// <summary>
	/// Wraps a received NtpPacket and derives the stratum and clock offset from it on each read,
	/// without caching.
	/// </summary>
	public class NtpResponse
	{
		private readonly NtpPacket packet;
		
		public NtpPacket Packet
		{
			get
			{
				return this.packet;
			}
		}

		
		
		public int Stratum
		{
			get
			{
				return this.packet.Stratum;
			}
		}

		
		
		public NtpTimestampDifference TimeOffset
		{
			get
			{
				// Computes the offset as ((T2 - T1) + (T3 - T4)) / 2, where T1 is the originate
				// time, T2 the receive time, T3 the transmit time and T4 the destination time.
				// Example: T1 10.0 s, T2 11.5 s, T3 11.6 s, T4 10.3 s gives (1.5 + 1.3) / 2 = 1.4
				// s. Any subtraction here throws OverflowException if either timestamp in it is
				// unset.
				return ((this.packet.ReceiveTimestamp - this.packet.OriginateTimestamp) + (this.packet.TransmitTimestamp - this.packet.DestinationTimestamp)).Half();
			}
		}

		

		internal NtpResponse(NtpPacket packet)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
			this.packet = packet;
		}
	}

	
	public partial struct NtpTimestamp : IComparable
	{
		
		
		/// <summary>
		/// The DateTime tick count of the NTP origin. ToUniversalTime adds it back, and the
		/// DateTime constructor subtracts it.
		/// </summary>
		private const long NtpEpochTicks = 599266080000000000L;

		
		
		internal const long TicksPerSecond = 10000000L;

		
		
		/// <summary>
		/// Seconds between the NTP origin and the Unix origin, used only by ToUnixTime.
		/// </summary>
		private const long UnixEpochOffset = 2208988800L;

		
		
		/// <summary>
		/// 2^63, subtracted from every nonzero wire value so that raw values stay in chronological
		/// order across the rollover from era 0 to era 1.
		/// </summary>
		private const ulong EraOffset = 9223372036854775808uL;

		
		
		internal static readonly NtpTimestamp Zero;

		
		
		public static readonly NtpTimestamp MinValue;

		
		
		public static readonly NtpTimestamp MaxValue;

		

		
		private static readonly System.Random random;
		/// <summary>
		/// The NTP value minus 2^63, wrapping modulo 2^64. Zero means unset: IsValid, ToArray,
		/// ToString, ToUniversalTime and ToUnixTime all test for it.
		/// </summary>
		private ulong raw;

		public NtpTimestamp(DateTime dateTime)
		{
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3600))
			{
				this.raw = 0uL;
			}
			else
			{
				eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
				DateTime universal = dateTime.ToUniversalTime();
				long ticks = universal.Ticks - NtpEpochTicks;
				// Splits the ticks into whole seconds and a 32-bit binary fraction. Example: a
				// remainder of 5,000,000 ticks (0.5 s) gives (5,000,000 << 32) / 10,000,000 =
				// 2^31. Ticks before the origin turn into a huge unsigned value, so the era check
				// below rejects them.
				ulong seconds = (ulong)(ticks / TicksPerSecond);
				ulong remainder = (ulong)ticks % 10000000ul;
				ulong fraction = (remainder << 32) / 10000000ul;
				ulong era = seconds >> 32;
				this.raw = (seconds << 32 | fraction);
				bool inRange;
				// Accepts only era-0 values past 2^63 and era-1 values below it, a window of 2^64
				// units starting at NTP second 2^31. Shifting by 2^63 maps that window onto 0 to
				// 2^64 - 1 in order.
				if (era == 0ul)
				{
					inRange = this.raw > EraOffset;
				}
				else if (era == 1ul)
				{
					inRange = this.raw < EraOffset;
				}
				else
				{
					inRange = false;
				}
				if (!inRange)
				{
					throw pelletro.ArgumentErrors.OutOfRange(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(132342), dateTime, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(132362));
				}
				this.raw -= EraOffset;
			}
		}

		public static NtpTimestamp Now
		{
			get
			{
				NtpTimestamp result = new NtpTimestamp(DateTime.Now);
				// Flips only the low 8 fraction bits, so the result moves by at most 255 / 2^32 s,
				// about 59 nanoseconds.
				int noise = NtpTimestamp.random.Next() & 255;
				result.raw ^= (ulong)noise;
				return result;
			}
		}

		/// <summary>
		/// Reads 8 big-endian bytes at index: 4 bytes of seconds, then 4 bytes of fraction. Throws
		/// if the array holds fewer than index + 8 bytes.
		/// </summary>
		public NtpTimestamp(byte[] data, int index)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
			ulong seconds = NtpTimestamp.ReadUInt32(data, index);
			ulong fraction = NtpTimestamp.ReadUInt32(data, index + 4);
			this.raw = (seconds << 32 | fraction);
			// An all-zero wire value stays zero, so it is kept as unset rather than shifted.
			if (this.raw != 0uL)
			{
				this.raw -= EraOffset;
			}
		}

		private NtpTimestamp(ulong raw)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
			this.raw = raw;
		}

		public override bool Equals(object obj)
		{
			return obj is NtpTimestamp && this.raw.Equals(((NtpTimestamp)obj).raw);
		}

		public override int GetHashCode()
		{
			// Uses the low 31 bits of raw, which keeps the hash non-negative.
			return (int)(this.raw & 2147483647uL);
		}

		public byte[] ToArray()
		{
			ulong value;
			// Reverses the constructor's shift, writing unset as all zero bytes and every other
			// value as big-endian NTP seconds then fraction.
			if (this.raw == 0uL)
			{
				value = 0uL;
			}
			else
			{
				value = this.raw + EraOffset;
			}
			byte[] bytes = BitConverter.GetBytes(value);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(bytes, 0, bytes.Length);
			}
			return bytes;
		}

		
		
		public bool IsValid
		{
			get
			{
				return this.raw != 0uL;
			}
		}

		
		
		internal long ToTicks()
		{
			// Undoes the 2^63 shift on the seconds half. Era-1 times give seconds at or above
			// 2^32, so the count runs on past the rollover. Example: a fraction of 2^31 adds (2^31
			// * 10,000,000) >> 32 = 5,000,000 ticks.
			ulong seconds = this.raw >> 32;
			seconds += 2147483648uL;
			ulong fraction = this.Fraction();
			long ticks = (long)seconds * TicksPerSecond;
			ticks += (long)fraction * TicksPerSecond >> 32;
			return ticks;
		}

		private ulong Fraction()
		{
			return this.raw & 4294967295uL;
		}

		public static bool operator ==(NtpTimestamp a, NtpTimestamp b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(NtpTimestamp a, NtpTimestamp b)
		{
			return !a.Equals(b);
		}

		/// <summary>
		/// Ordering compares raw directly. Because of the shift this is chronological, and an unset
		/// value sorts before every valid one.
		/// </summary>
		public static bool operator <(NtpTimestamp a, NtpTimestamp b)
		{
			return a.raw < b.raw;
		}

		public static bool operator >(NtpTimestamp a, NtpTimestamp b)
		{
			return a.raw > b.raw;
		}

		public static bool operator <=(NtpTimestamp a, NtpTimestamp b)
		{
			return a.raw <= b.raw;
		}

		public static bool operator >=(NtpTimestamp a, NtpTimestamp b)
		{
			return a.raw >= b.raw;
		}

		public static NtpTimestamp operator +(NtpTimestamp a, NtpTimestampDifference b)
		{
			return a.Add(b);
		}

		public static NtpTimestamp operator -(NtpTimestamp a, NtpTimestampDifference b)
		{
			return a.Subtract(b);
		}

		public static NtpTimestampDifference operator -(NtpTimestamp a, NtpTimestamp b)
		{
			return a.Subtract(b);
		}

		/// <summary>
		/// Adds in decimal, then rejects a sum of zero or less, or one above ulong.MaxValue, so the
		/// result is never unset and never wraps.
		/// </summary>
		public NtpTimestamp Add(NtpTimestampDifference value)
		{
			decimal sum = 0m;
			bool overflow;
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3604))
			{
				overflow = true;
			}
			else
			{
				NtpTimestampDifference current = new NtpTimestampDifference(this.raw);
				sum = current.Add(value).ToDecimal();
				overflow = sum <= 0m || sum > ulong.MaxValue;
			}
			if (overflow)
			{
				string message = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(132454);
				object[] args = new object[]
				{
					this,
					value
				};
				throw new OverflowException(pelletro.TextHelper.Format(message, args));
			}
			return new NtpTimestamp((ulong)sum);
		}

		public NtpTimestamp Subtract(NtpTimestampDifference value)
		{
			decimal difference = 0m;
			bool overflow;
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3608))
			{
				overflow = true;
			}
			else
			{
				NtpTimestampDifference current = new NtpTimestampDifference(this.raw);
				difference = current.Subtract(value).ToDecimal();
				overflow = difference <= 0m || difference > ulong.MaxValue;
			}
			if (overflow)
			{
				string message = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(132502);
				object[] args = new object[]
				{
					this,
					value
				};
				throw new OverflowException(pelletro.TextHelper.Format(message, args));
			}
			return new NtpTimestamp((ulong)difference);
		}

		/// <summary>
		/// Both operands must be set. The result is this.raw - value.raw in 2^-32 second units and
		/// may be negative.
		/// </summary>
		public NtpTimestampDifference Subtract(NtpTimestamp value)
		{
			if (this.raw == 0uL || value.raw == 0uL)
			{
				string message = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(132502);
				object[] args = new object[]
				{
					this,
					value
				};
				throw new OverflowException(pelletro.TextHelper.Format(message, args));
			}
			NtpTimestampDifference left = new NtpTimestampDifference(this.raw);
			NtpTimestampDifference right = new NtpTimestampDifference(value.raw);
			return left.Subtract(right);
		}

		public override string ToString()
		{
			if (this.raw == 0uL)
			{
				return eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(132564);
			}
			DateTime dateTime = this.ToUniversalTime();
			return dateTime.ToString();
		}

		public DateTime ToLocalTime()
		{
			return this.ToUniversalTime().ToLocalTime();
		}

		public DateTime ToUniversalTime()
		{
			if (this.raw == 0uL)
			{
				throw new InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(119178));
			}
			// Throws InvalidOperationException when unset. Otherwise returns the origin ticks plus
			// the elapsed ticks, truncated below 100 ns.
			return new DateTime(NtpEpochTicks + this.ToTicks());
		}

		public int ToUnixTime()
		{
			if (this.raw == 0uL)
			{
				return 0;
			}
			// Same seconds recovery as ToTicks. Times before the Unix origin throw NtpException,
			// and unset returns 0.
			ulong seconds = this.raw >> 32;
			seconds += 2147483648uL;
			if (seconds < UnixEpochOffset)
			{
				throw new NtpException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(132582));
			}
			return (int)(seconds - UnixEpochOffset);
		}

		public int Microsecond
		{
			get
			{
				return this.GetFractionPart(1000000uL);
			}
		}

		private int GetFractionPart(ulong scale)
		{
			// Example: a fraction of 2^31 times 1,000,000, shifted right by 32, gives 500,000
			// microseconds. The product fits in 64 bits for this scale.
			ulong scaled = this.Fraction() * scale;
			return (int)(scaled >> 32);
		}

		private static uint ReadUInt32(byte[] data, int offset)
		{
			uint result = 0u;
			for (int i = 0; i < 4; i++)
			{
				// Builds a big-endian unsigned 32-bit value, most significant byte first.
				result = 256u * result + data[offset + i];
			}
			return result;
		}

		static NtpTimestamp()
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
			// Zero is unset, MinValue is the earliest valid raw value 1, and MaxValue is the
			// latest, 2^64 - 1.
			NtpTimestamp.Zero = new NtpTimestamp(0uL);
			NtpTimestamp.MinValue = new NtpTimestamp(1uL);
			NtpTimestamp.MaxValue = new NtpTimestamp(ulong.MaxValue);
			NtpTimestamp.random = new Random();
		}
	}
	
	public partial struct NtpTimestampDifference : IComparable
	{
		/// <summary>
		/// Number of difference units in one second, 2^32.
		/// </summary>
		private const decimal Scale = 4294967296m;
		/// <summary>
		/// A signed count of 2^-32 second units. Half can leave a fractional count.
		/// </summary>
		private readonly decimal difference;

		
		
		public static readonly NtpTimestampDifference MinValue;

		
		
		private static NtpTimestampDifference lowerBound;

		
		
		public static readonly NtpTimestampDifference MaxValue;

		
		
		private static NtpTimestampDifference upperBound;

		

		
		internal NtpTimestampDifference(decimal difference)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
			this.difference = difference;
		}

		
		internal decimal ToDecimal()
		{
			return this.difference;
		}

		[SpecialName]
		
		private bool IsOutOfRange()
		{
			// Results outside plus or minus the bounds set in the static constructor count as
			// overflow.
			return (this.difference < NtpTimestampDifference.lowerBound.difference) || this.difference > NtpTimestampDifference.upperBound.difference;
		}

		
		public override int GetHashCode()
		{
			string s = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(132752);
			pelletro.zxcte.zpqiu(s);
			// Takes the decimal remainder by int.MaxValue, which keeps the sign of the difference
			// and always fits in an int.
			decimal hash = this.difference % 2147483647m;
			return (int)hash;
		}

		public bool Positive
		{
			get
			{
				return this.difference >= 0m;
			}
		}

		public TimeSpan ToTimeSpan()
		{
			// Converts units to 100 ns ticks: 2^32 units is 10,000,000 ticks, one second. The cast
			// to long truncates toward zero.
			decimal ticks = this.difference;
			ticks *= 10000000m;
			ticks /= NtpTimestampDifference.Scale;
			return new TimeSpan((long)ticks);
		}

		public override string ToString()
		{
			return this.ToTimeSpan().ToString();
		}

		public double TotalSeconds
		{
			get
			{
				return (double)(this.difference / NtpTimestampDifference.Scale);
			}
		}

		public int Microsecond
		{
			get
			{
				// Keeps only the sub-second units. Decimal remainder takes the sign of the
				// dividend, so negative differences give a value of zero or below. Example: 1.5 s,
				// which is 1.5 * 2^32 units, leaves 2^31, and 2^31 * 1,000,000 / 2^32 gives
				// 500,000.
				decimal part = this.difference % NtpTimestampDifference.Scale;
				part *= 1000000m;
				part /= NtpTimestampDifference.Scale;
				return (int)part;
			}
		}

		internal NtpTimestampDifference Half()
		{
			// Divides exactly in decimal, so an odd count halves to a fractional number of units.
			return new NtpTimestampDifference(this.difference / 2m);
		}

		
		
		public NtpTimestampDifference Negate()
		{
			return new NtpTimestampDifference(-this.difference);
		}

		public static bool operator ==(NtpTimestampDifference a, NtpTimestampDifference b)
		{
			return a.difference == b.difference;
		}

		public static bool operator !=(NtpTimestampDifference a, NtpTimestampDifference b)
		{
			return a.difference != b.difference;
		}

		public static bool operator <(NtpTimestampDifference a, NtpTimestampDifference b)
		{
			return a.difference < b.difference;
		}

		public static bool operator >(NtpTimestampDifference a, NtpTimestampDifference b)
		{
			return a.difference > b.difference;
		}

		public static bool operator <=(NtpTimestampDifference a, NtpTimestampDifference b)
		{
			return a.difference <= b.difference;
		}

		public static bool operator >=(NtpTimestampDifference a, NtpTimestampDifference b)
		{
			return a.difference >= b.difference;
		}

		public static NtpTimestampDifference operator +(NtpTimestampDifference a, NtpTimestampDifference b)
		{
			return a.Add(b);
		}

		public static NtpTimestampDifference operator -(NtpTimestampDifference a, NtpTimestampDifference b)
		{
			return a.Subtract(b);
		}

		public NtpTimestampDifference Add(NtpTimestampDifference value)
		{
			// Add and Subtract check only the result against the bounds. The operands themselves
			// are not checked.
			NtpTimestampDifference result = new NtpTimestampDifference(this.difference + value.difference);
			if (result.IsOutOfRange())
			{
				string message = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(132502);
				object[] args = new object[]
				{
					this,
					value
				};
				throw new OverflowException(pelletro.TextHelper.Format(message, args));
			}
			return result;
		}

		public NtpTimestampDifference Subtract(NtpTimestampDifference value)
		{
			NtpTimestampDifference result = new NtpTimestampDifference(this.difference - value.difference);
			if (result.IsOutOfRange())
			{
				string message = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(132454);
				object[] args = new object[]
				{
					this,
					value
				};
				throw new OverflowException(pelletro.TextHelper.Format(message, args));
			}
			return result;
		}

		
		static NtpTimestampDifference()
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
			// The bits 0xFFFFFFFE (low), 0xFFFFFFFF (middle) and 1 (high) give 2^65 - 2, so every
			// value lies within plus or minus 2^65 - 2 units. MinValue and MaxValue carry the same
			// values as the bounds used for checking.
			NtpTimestampDifference.MinValue = new NtpTimestampDifference(new decimal(-2, -1, 1, true, 0));
			NtpTimestampDifference.lowerBound = new NtpTimestampDifference(new decimal(-2, -1, 1, true, 0));
			NtpTimestampDifference.MaxValue = new NtpTimestampDifference(new decimal(-2, -1, 1, false, 0));
			NtpTimestampDifference.upperBound = new NtpTimestampDifference(new decimal(-2, -1, 1, false, 0));
		}
	}
}

namespace pelletro
{
	
	internal static class ProductInfo
	{
		
		/// <summary>
		/// Returns a fresh ujfwd on each call, built only from constant arguments and looked-up
		/// strings.
		/// </summary>
		public static ujfwd Create()
		{
			return new ujfwd(rdktw.oyavv, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(132762), 8217, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(39960), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(15006), lxopl.bjzgc);
		}
	}
}


#pragma warning restore 1591
#pragma warning restore 0419

namespace Rebex
{
	
	
	/// <summary>
	/// Sets the machine clock from a DateTime, an offset from now, or an NTP response. It has only
	/// static members and a private constructor.
	/// </summary>
	public sealed class SystemClock
	{
		/// <summary>
		/// Sequential layout of eight unsigned 16-bit fields, matching the Win32 SYSTEMTIME
		/// structure that SetSystemTime reads as UTC.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct SystemTime
		{
			public ushort Year;
			public ushort Month;
			public ushort DayOfWeek;
			public ushort Day;
			public ushort Hour;
			public ushort Minute;
			public ushort Second;
			public ushort Milliseconds;
		}

		
		[DllImport("kernel32.dll", EntryPoint = "SetSystemTime", SetLastError = true)]
		private static extern int SetSystemTimeDesktop(ref SystemClock.SystemTime time);

		
		[DllImport("coredll.dll", EntryPoint = "SetSystemTime", SetLastError = true)]
		private static extern int SetSystemTimeCe(ref SystemClock.SystemTime time);

		

		private SystemClock()
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
		}

		/// <summary>
		/// Calls the Windows CE library when the platform reports WinCE, and the desktop library
		/// otherwise. A return of zero means the call failed.
		/// </summary>
		private static int SetSystemTime(ref SystemClock.SystemTime time)
		{
			if (Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				return SystemClock.SetSystemTimeCe(ref time);
			}
			return SystemClock.SetSystemTimeDesktop(ref time);
		}

		private static void ApplyTime(NtpTimestamp timestamp)
		{
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3612))
			{
				// Converts to UTC because SetSystemTime takes UTC. DayOfWeek casts directly, since
				// both count from Sunday as 0.
				DateTime dateTime = timestamp.ToUniversalTime();
				SystemClock.SystemTime systemTime = default(SystemClock.SystemTime);
				systemTime.Year = (ushort)dateTime.Year;
				systemTime.Month = (ushort)dateTime.Month;
				systemTime.DayOfWeek = (ushort)dateTime.DayOfWeek;
				systemTime.Day = (ushort)dateTime.Day;
				systemTime.Hour = (ushort)dateTime.Hour;
				systemTime.Minute = (ushort)dateTime.Minute;
				systemTime.Second = (ushort)dateTime.Second;
				systemTime.Milliseconds = (ushort)dateTime.Millisecond;
				if (SystemClock.SetSystemTime(ref systemTime) == 0)
				{
					string message;
					int lastWin = Marshal.GetLastWin32Error();
					// 1314 is the Win32 error code for a required privilege that the caller does
					// not hold. It gets its own message, while other codes are formatted into a
					// generic one.
					if (lastWin == 1314)
					{
						message = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(132774);
					}
					else
					{
						string message2 = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(132976);
						object[] args = new object[]
						{
							lastWin
						};
						message = pelletro.TextHelper.Format(message2, args);
					}
					throw new NtpException(message);
				}
				// After a successful set, if the clock reads more than 60 seconds away from the
				// requested time, the same SYSTEMTIME is applied once more.
				TimeSpan timeSpan = DateTime.Now.ToUniversalTime() - dateTime;
				if (Math.Abs(timeSpan.TotalSeconds) > 60.0)
				{
					SystemClock.SetSystemTime(ref systemTime);
				}
			}
		}

		private static void SetTime(Rebex.Net.NtpTimestamp timestamp)
		{
			SystemClock.ApplyTime(timestamp);
		}

		public static void SetClock(DateTime newTime)
		{
			// Throws from the NtpTimestamp constructor if newTime falls outside the representable
			// window.
			NtpTimestamp a = new NtpTimestamp(newTime);
			SystemClock.SetTime(a);
		}

		public static void AdjustClock(Rebex.Net.NtpTimestampDifference offset)
		{
			// Starts from the current local time and adds the offset. The NtpTimestamp addition
			// throws OverflowException if the result leaves the valid range.
			NtpTimestamp a = new NtpTimestamp(DateTime.Now) + offset;
			SystemClock.SetTime(a);
		}

		public static void AdjustClock(Rebex.Net.NtpResponse response)
		{
			// The response's TimeOffset is computed here, so its overflow checks run before the
			// clock is touched.
			if (response == null)
			{
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(54938));
			}
			SystemClock.AdjustClock(response.TimeOffset);
		}
	}
}

#pragma warning disable 1591
#pragma warning disable 0419

namespace Rebex.Net
{
	
	
	
	/// <summary>
	/// Client for the time protocol on port 37, which answers with a 4-byte big-endian count of
	/// seconds since 1900 UTC. Transport and socket handling belong to TimeBase.
	/// </summary>
	public class Time : TimeBase
	{
		
		
		public const int DefaultPort = 37;

		
		
		
		/// <summary>
		/// Exact size of a reply. Shorter reads are treated as an error.
		/// </summary>
		private const int ResponseLength = 4;

		public Time(string serverName) : this(serverName, 37)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
		}

		
		public Time(string serverName, int serverPort) : base(serverName, serverPort)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
		}

		
		public bool UseTcp
		{
			get
			{
				return this.useTcp;
			}
			set
			{
				this.useTcp = value;
			}
		}

		
		/// <summary>
		/// Reads one reply into a 4-byte buffer. A short read is wrapped and thrown. The seconds
		/// are added to 1900-01-01 UTC, and the result is returned in local time.
		/// </summary>
		internal override DateTime ReceiveTime(Socket socket)
		{
			byte[] buffer = new byte[ResponseLength];
			int count = this.Receive(socket, buffer, null);
			if (count < ResponseLength)
			{
				throw this.WrapException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(133062), null);
			}
			uint timeSeconds = this.ReadSeconds(buffer);
			DateTime dateTime = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			DateTime value = dateTime.AddSeconds(timeSeconds);
			return value.ToLocalTime();
		}

		
		private uint ReadSeconds(byte[] data)
		{
			// Example: the bytes 00 00 01 00 give 256 seconds.
			return (uint)data[3] | (uint)data[2] << 8 | (uint)data[1] << 16 | (uint)data[0] << 24;
		}

		
		public static void SynchronizeSystemClock(string serverName, int serverPort, bool useTcp)
		{
			Time time = new Time(serverName, serverPort);
			time.UseTcp = useTcp;
			time.SynchronizeSystemClock();
		}

		
		public static void SynchronizeSystemClock(string serverName, int serverPort)
		{
			// The static shortcuts default to TCP and, without a port, to port 37.
			Time.SynchronizeSystemClock(serverName, serverPort, true);
		}

		
		public static void SynchronizeSystemClock(string serverName)
		{
			Time.SynchronizeSystemClock(serverName, DefaultPort, true);
		}
	}
}

/// <summary>
/// Holds no state. Its constructor makes only the same static call that most constructors in this
/// document open with.
/// </summary>
internal class ILLicenseModule
{
	
	
	public ILLicenseModule()
	{
		eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
	}
}

namespace System.Runtime.CompilerServices
{
	
	
	
	/// <summary>
	/// An attribute with no properties; it carries meaning only by being applied.
	/// </summary>
	public sealed class SuppressIldasmAttribute : Attribute
	{
		
		public SuppressIldasmAttribute()
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
		}
	}
}
