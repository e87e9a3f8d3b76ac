using System;

namespace Rebex.Net
{
	/// <summary>
	/// NTP association modes (RFC 5905).
	/// </summary>
	public enum NtpMode
	{
		Reserved = 0,
		SymmetricActive = 1,
		SymmetricPassive = 2,
		Client = 3,
		Server = 4,
		Broadcast = 5,
		Control = 6,
		Private = 7,
	}

	/// <summary>
	/// The 48-byte NTP header: leap indicator, version and mode in byte 0, stratum in byte 1,
	/// reference ID in bytes 12-15, then the reference, originate, receive and transmit
	/// timestamps. The destination timestamp is not on the wire: it is stamped locally when the
	/// reply arrives.
	/// </summary>
	public class NtpPacket
	{
		internal const int HeaderLength = 48;

		private readonly byte[] buffer;
		private NtpTimestamp destinationTimestamp;

		internal NtpPacket()
		{
			buffer = new byte[HeaderLength];
		}

		internal NtpPacket(NtpMode mode, byte versionNumber, NtpTimestamp transmitTimestamp) : this()
		{
			buffer[0] = (byte)((versionNumber & 7) << 3 | ((int)mode & 7));
			Array.Copy(transmitTimestamp.ToArray(), 0, buffer, 40, 8);
		}

		internal byte[] Buffer
		{
			get { return buffer; }
		}

		public NtpMode Mode
		{
			get { return (NtpMode)(buffer[0] & 7); }
		}

		public int Stratum
		{
			get { return buffer[1]; }
		}

		public NtpTimestamp OriginateTimestamp
		{
			get { return new NtpTimestamp(buffer, 24); }
		}

		public NtpTimestamp ReceiveTimestamp
		{
			get { return new NtpTimestamp(buffer, 32); }
		}

		public NtpTimestamp TransmitTimestamp
		{
			get { return new NtpTimestamp(buffer, 40); }
		}

		public NtpTimestamp DestinationTimestamp
		{
			get { return destinationTimestamp; }
		}

		/// <summary>
		/// Stamps this host's time for the packet as received here (the destination timestamp the
		/// offset is computed with).
		/// </summary>
		internal void SetOriginateTimestamp(NtpTimestamp timestamp)
		{
			destinationTimestamp = timestamp;
		}
	}
}
