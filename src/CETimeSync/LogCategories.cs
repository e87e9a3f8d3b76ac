/*
 * Holds fixed category labels as compile-time string constants, so every caller shares one
 * spelling of each label instead of repeating literals.
 */
namespace CETimeSync
{
	internal class LogCategories
	{
		public const string Info = "Info";

		public const string Command = "Command";

		public const string Response = "Response";

		public const string SocksServer = "SocksServer";

		public const string Batch = "Batch";

		public const string Proxy = "Proxy";

		/// <summary>
		/// Several values, like this one, are upper-case while their field names are Pascal case,
		/// so any text comparison sees the value, not the name.
		/// </summary>
		public const string Deflate = "DEFLATE";

		public const string Cert = "CERT";

		public const string Http = "HTTP";

		public const string Crl = "CRL";

		public const string Ocsp = "OCSP";

		public const string Ews = "EWS";

		public const string Tls = "TLS";

		public const string Ssh = "SSH";

		public const string Zip = "ZIP";

		public const string WebSocket = "WebSocket";

		public const string FileTransfer = "FileTransfer";

		public const string Scripting = "Scripting";
	}
}
