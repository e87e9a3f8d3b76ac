using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Rebex.Net
{
	/// <summary>
	/// Base of the time clients (Ntp, Daytime, Time): the server to ask, the socket to ask it
	/// over, and setting the system clock from the answer.
	/// </summary>
	public abstract class TimeBase
	{
		/// <summary>
		/// How long a receive waits for the server's answer, in milliseconds.
		/// </summary>
		private const int ReceiveTimeout = 5000;

		private readonly string serverName;
		private readonly int serverPort;

		// TCP by default; Ntp sets UDP.
		internal bool useTcp = true;

		internal TimeBase(string serverName, int serverPort)
		{
			if (serverName == null)
				throw new ArgumentNullException("serverName");
			if (serverPort < IPEndPoint.MinPort || serverPort > IPEndPoint.MaxPort)
				throw new ArgumentOutOfRangeException("serverPort");
			this.serverName = serverName;
			this.serverPort = serverPort;
		}

		/// <summary>
		/// Connects a socket to the server: TCP when useTcp is set, else UDP.
		/// </summary>
		internal Socket CreateSocket()
		{
			Socket socket = null;
			try
			{
				IPAddress address;
				if (!IPAddress.TryParse(serverName, out address))
					address = System.Net.Dns.GetHostAddresses(serverName)[0];
				if (useTcp)
					socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
				else
					socket = new Socket(address.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
				socket.ReceiveTimeout = ReceiveTimeout;
				socket.Connect(new IPEndPoint(address, serverPort));
				return socket;
			}
			catch (Exception e)
			{
				if (socket != null)
					socket.Close();
				throw WrapException("Cannot connect to " + serverName + ":" + serverPort + ".", e);
			}
		}

		/// <summary>
		/// Sends one datagram to the connected server; SendTo, as Mono's Send sends nothing for an
		/// empty datagram.
		/// </summary>
		internal void Send(Socket socket, byte[] data)
		{
			try
			{
				socket.SendTo(data, socket.RemoteEndPoint);
			}
			catch (SocketException e)
			{
				throw WrapException("Cannot send to " + serverName + ":" + serverPort + ".", e);
			}
		}

		/// <summary>
		/// Receives one answer into buffer and returns its length. When a packet is given, its
		/// arrival time is stamped through SetPacketOriginateTimestamp.
		/// </summary>
		internal int Receive(Socket socket, byte[] buffer, object packet)
		{
			int length;
			try
			{
				length = socket.Receive(buffer);
			}
			catch (SocketException e)
			{
				throw WrapException("No answer from " + serverName + ":" + serverPort + ".", e);
			}
			if (packet != null)
				SetPacketOriginateTimestamp(packet);
			return length;
		}

		internal virtual void SetPacketOriginateTimestamp(object packet)
		{
		}

		/// <summary>
		/// Asks the server for the time: over TCP the server answers on connect; over UDP an empty
		/// datagram asks it.
		/// </summary>
		internal virtual DateTime ReceiveTime()
		{
			Socket socket = CreateSocket();
			try
			{
				if (!useTcp)
					Send(socket, new byte[0]);
				return ReceiveTime(socket);
			}
			finally
			{
				socket.Close();
			}
		}

		internal virtual DateTime ReceiveTime(Socket socket)
		{
			throw new NotSupportedException();
		}

		internal virtual TimeException WrapException(string msg, Exception e)
		{
			if (e != null)
				msg = msg + " " + e.Message;
			return new TimeException(msg, e);
		}

		/// <summary>
		/// Gets the time from the server and sets the system clock to it.
		/// </summary>
		public void SynchronizeSystemClock()
		{
			try
			{
				SynchronizeSystemClockInternal();
			}
			catch (TimeException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw WrapException("Cannot synchronize the system clock.", e);
			}
		}

		internal virtual void SynchronizeSystemClockInternal()
		{
			SystemClock.SetClock(ReceiveTime());
		}

		#region Async API

		/// <summary>
		/// Runs the action on the thread pool (or at once when runSynchronously is set) and
		/// completes the returned IAsyncResult with its result or exception.
		/// </summary>
		internal IAsyncResult BeginAsync(bool runSynchronously, object asyncState, Enum action, AsyncCallback callback, object state)
		{
			TimeAsyncResult result = new TimeAsyncResult(asyncState, action, callback, state);
			if (runSynchronously)
				result.Run(true);
			else
				ThreadPool.QueueUserWorkItem(delegate { result.Run(false); });
			return result;
		}

		/// <summary>
		/// Waits for an asynchronous action started by BeginAsync and returns its result, or
		/// throws the exception it ended with.
		/// </summary>
		internal static object EndAsync(IAsyncResult asyncResult, object instance, string methodName, Enum action)
		{
			if (asyncResult == null)
				throw new ArgumentNullException("asyncResult");
			TimeAsyncResult result = asyncResult as TimeAsyncResult;
			if (result == null || (instance != null && result.Instance != instance) || !Equals(result.Action, action))
				throw new ArgumentException("The IAsyncResult object was not returned from the corresponding asynchronous method" + (methodName == null ? "." : " of " + methodName + "."), "asyncResult");
			asyncResult.AsyncWaitHandle.WaitOne();
			if (result.Error != null)
				throw result.Error;
			return result.Value;
		}

		private sealed class TimeAsyncResult : IAsyncResult
		{
			private readonly ManualResetEvent done = new ManualResetEvent(false);
			private readonly AsyncCallback callback;
			private readonly object state;
			private bool completed;
			private bool completedSynchronously;

			internal TimeAsyncResult(object instance, Enum action, AsyncCallback callback, object state)
			{
				Instance = instance;
				Action = action;
				this.callback = callback;
				this.state = state;
			}

			internal object Instance { get; private set; }
			internal Enum Action { get; private set; }
			internal object Value { get; private set; }
			internal Exception Error { get; private set; }

			internal void Run(bool synchronously)
			{
				try
				{
					Value = Ntp.InvokeAsyncAction(Instance, Action, null);
				}
				catch (Exception e)
				{
					Error = e;
				}
				completedSynchronously = synchronously;
				completed = true;
				done.Set();
				if (callback != null)
					callback(this);
			}

			public object AsyncState { get { return state; } }
			public WaitHandle AsyncWaitHandle { get { return done; } }
			public bool CompletedSynchronously { get { return completedSynchronously; } }
			public bool IsCompleted { get { return completed; } }
		}

		#endregion
	}
}

// Namespaces the time clients import; their types come with the parts that use them.
namespace Rebex.IO { }
namespace Rebex.Net.Mime { }
namespace Rebex.Net.Dns { }
