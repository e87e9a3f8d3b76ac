using System;
using System.Text;

using System.Xml.Serialization;
using System.Security;

namespace pelletro {
	/// <summary>
	/// Socket error codes that the helpers below classify or turn into user messages; the values
	/// are the Windows Sockets codes named in the trailing notes.
	/// </summary>
	static class SocketHelpers {
	public const int ErrorOperationAborted = 995;	//#define ERROR_OPERATION_ABORTED	995
	public const int WsaInterrupted = 10004;	//#define WSAEINTR				(WSABASEERR+4)
	public const int WsaWouldBlock = 10035;	//#define WSAEWOULDBLOCK			(WSABASEERR+35)
	public const int WsaNotSocket = 10038; //#define WSAENOTSOCK				(WSABASEERR+38)
	public const int crmfc = 10053; 
	public const int mzcfo = 10054;
	public const int tmope = 10058;
	public const int WsaTimedOut = 10060;	//#define WSAETIMEDOUT			(WSABASEERR+60)

		/// <summary>
		/// Delegate form of EndGetHostEntry, so a caller can pass the end step of the asynchronous host
		/// lookup as a function value.
		/// </summary>
		public static System.Func< IAsyncResult, System.Net.IPHostEntry> scpsg = EndGetHostEntry;
		
		public static int GetErrorCode( this System.Net.Sockets.SocketException e) { return e.ErrorCode; }

		/// <summary>
		/// True only for network-down, unreachable, network-reset, aborted and reset codes
		/// (10050–10054); any other code, timeouts included, gives false.
		/// </summary>
		public static bool ydtsl( this System.Net.Sockets.SocketException e) { int code = e.GetErrorCode(); switch (code) {
			case 10050: case 10051: case 10052: case crmfc: case mzcfo: return true; }
			return false;
		}

		public static string itgxf( this System.Net.Sockets.SocketException e) { var n = e.GetErrorCode(); return dbftm(n); }		// notranslate
		// See MSDN Windows Sockets 2, Error Codes
		public static string dbftm(int n) { return naczu(n, null); }		// notranslate
		/// <summary>
		/// Codes not listed fall back to me; when me is null the message is built as "Unidentified
		/// error: {code}." instead.
		/// </summary>
		public static string naczu(int code,string me) { switch(code) {
			case WsaNotSocket: return "Object is not a socket.";			// notranslate
			case 10040 /* WSAEMSGSIZE */: return "Message exceeds buffer.";			// notranslate
			case 10050 /* WSAENETDOWN */: return "Could not reach the network, it may be down.";	// notranslate
			case 10051 /* WSAENETUNREACH */: return "Could not reach the computer, it may be off or disconnected from the network.";	// notranslate
			case 10052 /* WSAENETRESET */: return "Reset by the network while performing the requested operation, try again.";	// notranslate
			case crmfc: return "Connection aborted, try again.";	// notranslate
			case mzcfo: return "Connection reset by the computer, the other one may be closed or disconnected from the network, try again.";		// notranslate
			case WsaTimedOut: return "Connection timed out, try again later.";	// notranslate
			case 10061 /* WSAECONNREFUSED */: return "Connection refused by the computer, verify connection and settings.";		// notranslate
			case 10064 /* WSAEHOSTDOWN */: return "The computer is not operational, try again later.";		// notranslate
			case 10065 /* WSAEHOSTUNREACH */: return "No route to reach the computer, verify connection and settings.";		// notranslate
			case 11001 /* WSAHOST_NOT_FOUND */: return "Name of the host not found. Ensure that the name entered is correct.";	// notranslate
			case 11004 /* WSANO_DATA */: return "Data record of the requested type not found, such as an obsolete Internet Protocol version 6 (IPv6) address was requested.";																// notranslate
			case 10109 /* WSATYPE_NOT_FOUND */: return "Class type not found.";	// notranslate

			case 10013 /* WSAEACCES */: return "Permission denied.";			// notranslate
			case 10057 /* WSAENOTCONN */: return "Socket is not connected.";	// notranslate
		}
		var s = me;
		if( s == null) s = TextHelper.Format( "Unidentified error: {0}.", new object[] { code });		// notranslate
		return s;
}

		public static string zzsqr() { return System.Net.Dns.GetHostName(); }
		/// <summary>
		/// An empty host name becomes "computer". Underscores become hyphens and the text is
		/// lowercased with the invariant culture, so "My_PC" gives "my-pc".
		/// </summary>
		public static string uzsvr() {
			var s = System.Net.Dns.GetHostName(); 
			if( string.IsNullOrEmpty( s)) return "computer";		// notranslate
			// Replace underscores with hyphens
			s = s.Replace( '_', '-');
			return s.ToLower( System.Globalization.CultureInfo.InvariantCulture);
		}


		/// <summary>
		/// Returns the decoded reply text and puts a message for the poll code in xj. Bad Base64
		/// returns null, and xj then holds the decode message.
		/// </summary>
		public static string koeks(string le, out string xj) {
			string re;
			byte[] ob;
			try {
				ob = Convert.FromBase64String(le);	// notranslate
				re = Encoding.UTF8.GetString(ob, 0, ob.Length);
			}catch
				{ xj ="Bad response from server, unintelligible.";return null;	}
			int poll = 0;
			// Braces and tabs become spaces and newlines are dropped before the
			// key is searched for.
			var s = re.Replace('{',' ').Replace('}',' ').Replace('\t',' ').Replace("\n","");		// notranslate
			var w = "\"poll\":";		// notranslate
			var xz = s.IndexOf(w);
			if( xz >= 0) {
				xz += w.Length;
				// The poll value runs up to the next comma, or to the end of the text when there
				// is none. An unparsable value counts as 0.
				var xy = s.IndexOf(',', xz); if( xy < 0) xy = s.Length;
				w = s.Substring( xz, xy - xz);
				if( !jagkb.TryParseInvariant( w, out poll)) poll = 0;
			}
			// Every poll value gives a message, 200 included, which falls to the default case.
			// Callers get re as well as xj and must judge the reply themselves.
			switch( poll) {
				case 0: xj = "RADS server returned no poll interval."; break;		// notranslate
				case 400: xj = "RADS server reports an error in time received."; break;		// notranslate
				case 401: xj = "Non-RADS time server not supported. Cannot get time from URL."; break;		// notranslate
				default: xj = "RADS server reports code " + poll + ", expected 200"; break;		// notranslate
			}
			return re;
		}

		// Blocking version of IP host entry.
		public static System.Net.IPHostEntry GetHostEntry(string b) {
			var e = System.Net.Dns.GetHostEntry(b);
			return completeHostEntry(e,b);
		}

		public static IAsyncResult BeginGetHostEntry(string b, AsyncCallback m) {
			return System.Net.Dns.BeginGetHostEntry(b, m, b);
		}

		public static System.Net.IPHostEntry EndGetHostEntry(IAsyncResult gy) {
			var e = System.Net.Dns.EndGetHostEntry(gy);
			// The host name comes back from AsyncState, so this only works on results started by
			// BeginGetHostEntry, which passes the name as state.
			var b = (string) gy.AsyncState;
			return completeHostEntry(e,b);
		}

		private static System.Net.IPHostEntry completeHostEntry( System.Net.IPHostEntry e,string b) {
			return e;
		}


#region Parse
//*************************
// ParseEndPoint
//*************************
// Parses IP Endpoint from string
// Supports IPv6 addresses containing ':'
// Supports IPv4 addresses in dotted "a.b.c.d" format
		public static System.Net.IPEndPoint vfyia(string b,int port) {
			if( b == null)
				throw new System.ArgumentNullException("endPointStr");

			// Any colon sends the text to the IPv6 path. A parsed address of another family, or a
			// format failure, returns null rather than throwing.
			if( b.IndexOf(":") >= 0) {
				try {
					var a = System.Net.IPAddress.Parse(b);
					if( a.AddressFamily != System.Net.Sockets.AddressFamily.InterNetworkV6)
						return null;
					return new System.Net.IPEndPoint(a, port);
				} catch( System.FormatException)
					{ return null;	}
			}

			var pattern = @"^(?:((?<ipv4>(\d+)\.(\d+)\.(\d+)\.(\d+))(:(?<ipv4port>\d+))?))$";		// notranslate
			var re = new System.Text.RegularExpressions.Regex( pattern);
			var mh = re.Match(b);
			// The regex has more capture groups than the four octets; the octets are groups 2 to 5.
			if( !mh.Success)
				return null;

			uint addr = 0;
			for (var i = 0; i < 4; ++i) {
				uint n;
				if( !System.UInt32.TryParse(mh.Groups[i + 2].Value, out n) || n > 255)
					return null;
				addr |= n << (8 * i);
			}
			return new System.Net.IPEndPoint(addr,port);
		}

		/// <summary>
		/// IPv4 addresses take priority over IPv6 whatever their order in the list. An empty list
		/// throws just as a null list does.
		/// </summary>
		public static System.Net.IPEndPoint srzax(System.Net.IPHostEntry he, int port) {
			if( he.AddressList == null)
				throw new System.InvalidOperationException( "Address of host does not fit known families.");	// notranslate
			foreach( var a in he.AddressList) if( a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
				return new System.Net.IPEndPoint( a, port);
			for( int i = 0; i < he.AddressList.Length; ++i ) { var a = he.AddressList[i]; if( a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
				return new System.Net.IPEndPoint( a, port);
			}
			throw new System.InvalidOperationException( "Address of host does not fit known families.");	// notranslate
		}

//*************************
// ParseHostname
//*************************
		// Checks if its an IP or hostname
		public static bool wopsn(string b) {
			if( b == null)
				throw new System.ArgumentNullException( "hostname");		// notranslate
			if( b.Length == 0)
				return false;

			// assume as ipv4, set false if we found a letter
			var ivfour = true;
			// set false if we found a dot or a letter out of the hex range,
			//  then a colon cannot belong to an ipv6 address
			var consw = true;
			// Digits and dots keep both flags. A-f letters rule out IPv4 only. Other letters, '_',
			// '-' and characters above 128 mark a host name. Any other character returns false at
			// once.
			for (var i = 0; i < b.Length; ++i) {
				var hostLetter = b[i];
				// if we find a normal number, then no reason to check others
				if (hostLetter >= '0' && hostLetter <= '9')
					continue;
				// if we find a decimal then it cannot be a colon port
				if( hostLetter == '.') {
					consw = false;
					continue;
				}
				// check f limit
				if( (hostLetter >= 'a' && hostLetter <= 'f')  || (hostLetter >= 'A' && hostLetter <= 'F')) {
					ivfour = false;		// we found a hex letter so this cannot be ipv4
					continue;
				}
				// If we found a letter that is out of the hex range,
				//  or if we found '_' or '-', then it must be a hostname
				if( (hostLetter >= 'g' && hostLetter <= 'z') || (hostLetter >= 'G' && hostLetter <= 'Z') ||
					hostLetter > 128 || hostLetter == '_' || hostLetter =='-' ) {
					ivfour = false;
					consw = false;
					continue;
				}
				// If we found a ":", then it may be ipv6 or a port
				// If we found a "%", then its ipv6 ending weirdness
				if(hostLetter == ':' || hostLetter == '%' ) {
					// A colon or '%' after a dot or a non-hex letter is rejected. Otherwise the
					// whole text must parse as an IPv6 address.
					if( consw == false)	// if we found dots or hostname letters before, then exit
						return false;
					var en = vfyia(b,00);
					if( en == null)
						return false;
					return true;
				}
				return false;
			}
			// if all that remains is numbers and dots, then it must be ipv4
			if( ivfour == true) {
				// Text of only digits and dots is accepted only when it parses as an endpoint.
				var pob = vfyia(b,00);
				return pob != null;
			}
			// if not ipv4 or endpoint, must be a hostname
			return true;
		}


		public static int heomq(System.Uri ot) {
			int port;
			// A default port for http/ws (80) or https/wss (443) is used only when Uri reports no
			// positive port. Any other scheme returns Uri's own value.
			if( ot.Port > 0)
				port = ot.Port;
			else {		// notranslate
				switch( ot.Scheme) {
					case "http":	// notranslate
					case "ws":		// notranslate
							port = 80;
							break;
					case "https":	// notranslate
					case "wss":		// notranslate
							port = 443;
							break;
					default:
							port = ot.Port;
							break;
				}
			}
			return port;
		}
		#endregion

public static bool qimfy(string o, System.UriKind uk,out System.Uri b) {
			var no = System.Uri.TryCreate(o,uk, out b);
			// A parse failure or a known port (Uri.Port >= 0) returns straight away. Otherwise
			// only http and https are rebuilt with an explicit port, and other schemes give false
			// with b set to null.
			if( no == false || b.Port >= 0)
				return no;
			if( b.Scheme == "http" || b.Scheme == "https") {		// notranslate
				var b1 = new System.Text.StringBuilder( b.Scheme + "://");		// notranslate
				b1.Append( b.Authority + ":");		// notranslate
				StringBuilderHelper.AppendInvariant( b1, b.Scheme == "http" ? 80 : 443);
				b1.Append(b.PathAndQuery);
				no = System.Uri.TryCreate( b1.ToString(),uk, out b);
				// Success also requires a positive port after the rebuild.
				no &= b.Port > 0;
				return no;
			}
			b = null;
			return false;
		}

		public static bool hzivn(System.Uri ot, string o,out System.Uri b) {
			var no = System.Uri.TryCreate(ot,o,out b);
			// Same as qimfy, but the relative text o is resolved against ot, and the rebuilt text
			// is always parsed as absolute.
			if( no == false || b.Port >= 0)
				return no;
			if( b.Scheme == "http" || b.Scheme == "https") {		// notranslate
				var b1 = new System.Text.StringBuilder( b.Scheme + "://");		// notranslate
				b1.Append( b.Authority + ":");		// notranslate
				StringBuilderHelper.AppendInvariant( b1, b.Scheme == "http" ? 80 : 443);
				b1.Append(b.PathAndQuery);
				no = System.Uri.TryCreate( b1.ToString(),System.UriKind.Absolute, out b);
				no &= b.Port > 0;
				return no;
			}
			b = null;
			return false;
		}
	}
}
