namespace pelletro
{
	using System;
	using System.IO;
	using System.Net;
	using Rebex;

	/// <summary>
	/// Downloads CRLs and sends OCSP requests over HTTP.
	/// </summary>
	internal static class naycj
	{
		/// <summary>
		/// Gets the resource at uri; null (logged) when it cannot be had.
		/// </summary>
		public static Stream zkcjz(string uri, LibraryLog log, string area)
		{
			return Send(uri, null, null, log, area);
		}

		/// <summary>
		/// Posts content with the given headers to uri and returns the reply; null (logged) when
		/// there is none.
		/// </summary>
		public static Stream wnkjd(string uri, byte[] content, LibraryLog log, string area, qgkqu<string, string>[] headers)
		{
			return Send(uri, content, headers, log, area);
		}

		/// <summary>
		/// The reply is read whole into a seekable stream, so callers can parse it and then save
		/// it from the start.
		/// </summary>
		private static Stream Send(string uri, byte[] content, qgkqu<string, string>[] headers, LibraryLog log, string area)
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
				if (content != null)
				{
					request.Method = "POST";
					foreach (qgkqu<string, string> header in headers)
					{
						if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
							request.ContentType = header.Value;
						else
							request.Headers[header.Key] = header.Value;
					}
					request.ContentLength = content.Length;
					using (Stream body = request.GetRequestStream())
						body.Write(content, 0, content.Length);
				}
				using (WebResponse response = request.GetResponse())
				using (Stream input = response.GetResponseStream())
				{
					MemoryStream reply = new MemoryStream();
					vrtcn.hahdg(input, reply);
					reply.Position = 0;
					return reply;
				}
			}
			catch (WebException ex)
			{
				LogHelper.WriteFormat(log, LogLevel.Error, area, "Cannot get {0}: {1}", new object[] { uri, ex.Message });
				return null;
			}
			catch (IOException ex)
			{
				LogHelper.WriteFormat(log, LogLevel.Error, area, "Cannot get {0}: {1}", new object[] { uri, ex.Message });
				return null;
			}
		}
	}
}
