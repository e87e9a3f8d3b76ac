using System;
using System.Net.Sockets;

using Rebex.IO;
using Rebex.Net.Mime;
using Rebex.Net.Dns;

namespace Rebex.Net
{

	/// <summary>
	/// Network Time Protocol. This class represents the Ntp client.
	/// The value it returns is the time at the server.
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
	/// 		Ntp ntp = new Ntp("time.example");
	/// 		NtpResponse response = ntp.GetTime();
	/// 		DateTime serverTime = response.Timestamp.ToLocalTime();
	///
	/// 		Console.WriteLine(serverTime);
	/// 	}
	/// }
	/// </code>
	/// </example>
	public partial class Ntp: TimeBase
	{
		#region Constructor and constant variables

		/// <summary>
		/// Initializes an instance of the <see cref="Ntp"/> class.
		/// </summary>
		/// <param name="serverName">Name of the server that holds the time (a host name, an IP address or a HOSTS entry).</param>
		public Ntp(string serverName): this(serverName, DefaultPort)
		{
		}

		/// <summary>
		/// Initializes an instance of the <see cref="Ntp"/> class and specifies the server port to use.
		/// </summary>
		/// <param name="serverName">Name of the server that holds the time (a host name, an IP address or a HOSTS entry).</param>
		/// <param name="serverPort">Port on the server which holds the time.</param>
		public Ntp(string serverName, int serverPort) : base(serverName, serverPort)
		{
			// set default version number
			versionNumber = 3;
			// NTP is asked over UDP
			useTcp = false;
		}

		#endregion

		#region Base

		/// <summary>
		/// Default server port that is used to obtain a time - port 123.
		/// </summary>
		public const int DefaultPort = 123;

		#endregion

		#region Other fields and properties

		private byte versionNumber;
		private bool skipStratumCheck;

		/// <summary>
		/// Gets or sets value of the version number field in the NTP header.
		/// </summary>
		/// <value>Value that corresponds to the "version number" field in the NTP header. By default version number is 3.</value>
		/// <exception cref="System.ArgumentException">Version number is incorrect (must be 1-4).</exception>
		public int VersionNumber
		{
			get { return versionNumber; }
			set
			{
				if (value < 1 || value > 4)
					throw new ArgumentException("Version number must be between 1 and 4 inclusive. Version "
						+ value + " of NTP does not exist.");
				this.versionNumber = (byte)value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the <b>SkipStratumCheck</b> property is set.
		/// </summary>
		/// <value>
		/// <b>true</b> if the <b>SkipStratumCheck</b> property is set, otherwise <b>false</b>.
		/// By default <b>false</b>.
		/// </value>
		public bool SkipStratumCheck
		{
			get { return skipStratumCheck; }
			set { skipStratumCheck = value; }
		}

		#endregion

		#region Get time

		/// <summary>
		/// Returns current UTC time and information about lag from the server.
		/// </summary>
		/// <returns>current UTC time and information about lag from the server.</returns>
		/// <exception cref="NtpException">Unexpected response from the server (e.g., duplicate).</exception>
		public NtpResponse GetTime()
		{
			Socket socket = CreateSocket();

			try
			{
				Send(socket);
				NtpPacket receivedPacket = Receive(socket);
				return new NtpResponse(receivedPacket);
			}
			finally
			{
				// The socket is disposed even when sending, receiving or checking the reply
				// throws.
				if (socket != null)
					((IDisposable)socket).Dispose();
			}
		}

		#endregion

		#region Internal methods

		internal override DateTime ReceiveTime()
		{
			NtpResponse response = GetTime();
			// The clock is read when this line runs, and the server offset is added to it, so the
			// result follows the local clock at return time.
			NtpTimestamp timestamp = new NtpTimestamp(DateTime.Now) + response.TimeOffset;
			return timestamp.ToLocalTime();
		}

		private void Send(Socket socket)
		{
			NtpPacket packet = new NtpPacket(NtpMode.Client, versionNumber, NtpTimestamp.Now);
			Send(socket, packet.Buffer);
		}

		private NtpPacket Receive(Socket socket)
		{
			NtpPacket packet = new NtpPacket();

			// The packet is passed so the base receive can stamp its originate time through
			// SetPacketOriginateTimestamp.
			int size = this.Receive(socket, packet.Buffer, packet);
			// An NTP header is 48 bytes; shorter replies cannot hold the timestamps.
			if (size < 48)
				throw new NtpException("Packet is incomplete. Received " + size + " bytes, but expected at least 48 bytes.");
			if (packet.Mode != NtpMode.Server)
				throw new NtpException("Unexpected mode " + (int)packet.Mode + " in reply from the server.");

			if (!skipStratumCheck)
			{
				// A stratum 0 reply carries a four-character ASCII code in the reference ID field,
				// bytes 12-15, which is shown in the message.
				if (packet.Stratum == 0)
				{
					string referenceId = EncodingTools.ASCII.GetString(packet.Buffer, 12, 4);
					throw new NtpException("Unexpected stratum 0 in response from the server (reference ID = " + referenceId + ").");
				}
			}

			return packet;
		}

		internal override void SetPacketOriginateTimestamp(object packet)
		{
			((NtpPacket)packet).SetOriginateTimestamp(NtpTimestamp.Now);
		}

		internal override TimeException WrapException(string msg, Exception e)
		{
			Exception innerEx = base.WrapException(msg, e);
			// Keeps the message and inner exception from the base wrapper but gives callers the
			// NTP exception type.
			return new NtpException(innerEx.Message, innerEx.InnerException);
		}

		#endregion

		#region Synchronize static method

		/// <summary>
		/// Gets the current UTC time from the specified <paramref name="serverName"/> and
		/// specified <paramref name="serverPort"/> and uses it to update the system clock time.
		/// </summary>
		/// <param name="serverName">Name of the server that holds the time (a host name, an IP address or a HOSTS entry).</param>
		/// <param name="serverPort">Port on the server which holds the time.</param>
		public static void SynchronizeSystemClock(string serverName, int serverPort)
		{
			Ntp ntp = new Ntp(serverName, serverPort);
			ntp.SynchronizeSystemClock();
		}

		/// <summary>
		/// Gets the current UTC time from the specified <paramref name="serverName"/> and
		/// uses it to update the system clock time.
		/// </summary>
		/// <param name="serverName">Name of the server that holds the time (a host name, an IP address or a HOSTS entry).</param>
		public static void SynchronizeSystemClock(string serverName)
		{
			SynchronizeSystemClock(serverName, DefaultPort);
		}

		internal override void SynchronizeSystemClockInternal()
		{
			NtpResponse response = GetTime();
			// Only the measured offset is applied, so the time spent in the exchange does not
			// shift the clock.
			SystemClock.AdjustClock(response.TimeOffset);
		}

		#endregion

		#region Async API

		internal static object InvokeAsyncAction(object asyncState, Enum action, object[] parameters)
		{
			return BeginInvokeCompleted(asyncState, action, parameters);
		}

		// runs the requested asynchronous action
		private static object BeginInvokeCompleted(object asyncState, Enum action, object[] parameters)
		{
			Ntp ntp = (Ntp)asyncState;

			// GetTime is the only action handled; any other value throws.
			switch ((AsyncAction)action)
			{
				case AsyncAction.GetTime:
					return ntp.GetTime();
			}

			throw new InvalidOperationException("'action' parameter is unexpected.");
		}

		private void AsyncCompleted(IAsyncResult iar)
		{
			EndAsync(iar, this, null, (AsyncAction)iar.AsyncState);
		}

		private static void AsyncCallback(IAsyncResult iar)
		{
			EndAsync(iar, null, null, (AsyncAction)iar.AsyncState);
		}

		/// <summary>Starts asynchronous UPD query to receive the time from the NTP server.</summary>
		/// <param name="callback">Async callback.</param>
		/// <param name="state">Async callback state.</param>
		public IAsyncResult BeginGetTime(AsyncCallback callback, object state)
		{
			// The action value is passed as the async state, and AsyncCompleted and AsyncCallback
			// read it back from there.
			return BeginAsync(false, this, AsyncAction.GetTime, callback, state);
		}

		/// <summary>Returns the UTC time from the NTP server that was requested using the BeginGetTime call.</summary>
		/// <param name="asyncResult">Async result.</param>
		public NtpResponse EndGetTime(IAsyncResult asyncResult)
		{
			return (NtpResponse)EndAsync(asyncResult, this, "EndGetTime", AsyncAction.GetTime);
		}

		#endregion
	}

}
