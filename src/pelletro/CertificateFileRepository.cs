/*
 * Stores content streams in a disk cache under a string key, without using the key itself as a
 * file name. Each key maps to a generated lowercase GUID, which is the name of the content file in
 * the cache folder. When no root path is given, that mapping is kept in a current-user registry
 * subkey. Otherwise it is kept in a small mapping file named by the SHA-1 hex of the key.
 * SaveContent and LoadContent take a per-instance lock, resolve or create the id, then write or
 * open the content file; I/O and access errors are logged and turn into a silent no-op or a null
 * result.
 */
using System;
using System.Globalization;
using System.IO;
using Microsoft.Win32;
using Rebex;
using Rebex.Security.Cryptography;

namespace pelletro
{
	/// <summary>
	/// Base class for caching content on disk.
	/// </summary>
	internal abstract class CertificateFileRepository
	{
		#region Constants and definitions

		private const string DefaultCachePathRoot = @"\Program Files\Rebex";
		private const string RegistryPath = @"SOFTWARE\Rebex";
		/// <summary>
		/// Each mapping-file line is written as the UTF-8 key bytes, this space, the id, and then
		/// this newline byte.
		/// </summary>
		private static readonly byte[] Space = { (byte)' ' };
		private static readonly byte[] NewLine = { (byte)'\n' };
		#endregion

		/// <summary>
		/// The lock makes each lookup-or-create of an id and its file access atomic within this
		/// instance, so two concurrent saves for one key cannot append two different mappings.
		/// </summary>
		private readonly object syncRoot;
		private readonly string cacheRoot;
		/// <summary>
		/// This is true only when the constructor got a null root; it selects registry mapping over
		/// mapping files for the object's lifetime.
		/// </summary>
		private readonly bool useRegistry;

		#region Properties (protected abstract)

		protected abstract string CacheFolder { get; }
		protected abstract string LogSource { get; }
		protected abstract string FeatureName { get; }

		#endregion

		#region Component properties

		/// <summary>
		/// The path is rebuilt on every access from the derived class's CacheFolder, for example
		/// the default root combined with Cache\Crl.
		/// </summary>
		private string CachePath
		{
			get { return Path.Combine(cacheRoot, this.CacheFolder); }
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="cachePathRoot">
		/// The root path for cached files; if <c>null</c>, a default path is used
		/// and the key mapping is kept in the registry.
		/// </param>
		protected CertificateFileRepository(string cachePathRoot)
		{
			this.syncRoot = new object();

			// A null root selects both the default location and registry-based key mapping; any
			// non-null root, even an empty one, uses mapping files.
			if (cachePathRoot == null)
			{
				this.useRegistry = true;
				this.cacheRoot = DefaultCachePathRoot;
			}
			else
			{
				this.cacheRoot = cachePathRoot;
			}
			// Failures from CreateDirectory are not caught here, so they propagate out of the
			// constructor.
			if (!Directory.Exists(this.CachePath))
			{
				Directory.CreateDirectory(this.CachePath);
			}
		}
		#endregion

		#region Operations (private)

		private string GetFilePath(string fileName)
		{
			return Path.Combine(this.CachePath, fileName);
		}

		private void SaveFile(Stream source, string fileName, LibraryLog log)
		{
			// While ctwsy.csciq is true, nothing is written.
			if (!ctwsy.csciq)
			{
				string path = this.GetFilePath(fileName);
				try
				{
					// FileMode.Create truncates an existing content file, so re-saving a key
					// replaces its old content rather than appending.
					Stream target = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
					try
					{
						try
						{
							vrtcn.hahdg(source, target);
						}
						finally
						{
							// The flush sits in a finally block, so buffered bytes are pushed out
							// even if vrtcn.hahdg throws; the outer finally then releases the
							// handle.
							target.Flush();
						}
					}
					finally
					{
						if (target != null) ((IDisposable)target).Dispose();
					}
				}
				catch (UnauthorizedAccessException ex)
				{
					LogHelper.WriteFormat(log, LogLevel.Error, this.LogSource, "Cannot save {0}, disabling {2}: {1}", new object[] { path, ex, this.FeatureName });
				}
				catch (IOException ex)
				{
					LogHelper.WriteFormat(log, LogLevel.Error, this.LogSource, "Cannot save {0}, disabling {2}: {1}", new object[] { path, ex, this.FeatureName });
				}
			}
		}

		private Stream OpenFile(string fileName, LibraryLog log)
		{
			string path = this.GetFilePath(fileName);
			try
			{
				return File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			catch (UnauthorizedAccessException ex)
			{
				LogHelper.WriteFormat(log, LogLevel.Error, this.LogSource, "Cannot open {0}, disabling {2}: {1}", new object[] { path, ex, this.FeatureName });
				return null;
			}
			catch (IOException ex)
			{
				// A missing file or folder is logged by type name and message only, while other
				// I/O errors log the full exception.
				if (ex is DirectoryNotFoundException || ex is FileNotFoundException) {
					LogHelper.WriteFormat(log, LogLevel.Error, this.LogSource, "Cannot open {0} ({1}: {2}), disabling {3}", new object[] { path, ex.GetType().FullName, ex.Message, this.FeatureName });
				} else {
					LogHelper.WriteFormat(log, LogLevel.Error, this.LogSource, "Cannot open {0}, disabling {2}: {1}", new object[] { path, ex, this.FeatureName });
				}
				return null;
			}
		}
		#endregion

		#region Operations (public)

		/// <summary>
		/// Saves stream to cache under the specified key.
		/// </summary>
		/// <param name="hash">The key to save the content under.</param>
		/// <param name="contentStream">The content to store.</param>
		/// <param name="log">Log to save events to.</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="hash"/> is <c>null</c> (<c>Nothing</c> in Visual Basic).</para>
		/// <para>- or -</para>
		/// <para><paramref name="contentStream"/> is <c>null</c> (<c>Nothing</c> in Visual Basic).</para>
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <para><paramref name="hash"/> is an empty string.</para>
		/// </exception>
		public void SaveContent(string hash, Stream contentStream, LibraryLog log)
		{
			// This check comes before argument validation, so while the flag is set even a null
			// hash returns quietly without an exception.
			if (ctwsy.csciq) return;
			if (hash == null) { throw new ArgumentNullException("hash"); }
			if (hash.Length == 0) { throw new ArgumentException("Hash cannot be empty string.", "hash"); }
			if (contentStream == null) { throw new ArgumentNullException("contentStream"); }

			lock (this.syncRoot)
			{
				string id;
				if (this.useRegistry)
				{
					id = this.GetIdFromRegistry(hash, log, true);
				}
				else
				{
					id = this.GetIdFromFile(hash, log, true);
				}

				// A null or empty id means the mapping could not be created and the error has
				// already been logged, so no content file is written.
				if (string.IsNullOrEmpty(id))
					return;

				this.SaveFile(contentStream, id, log);
			}
		}

		/// <summary>
		/// Gets the content stored for given key in stream.
		/// </summary>
		/// <param name="hash">The key of the content to get.</param>
		/// <param name="log">Log to save events to.</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="hash"/> is <c>null</c> (<c>Nothing</c> in Visual Basic).</para>
		/// </exception>
		/// <exception cref="ArgumentException">
		/// <para><paramref name="hash"/> is an empty string.</para>
		/// </exception>
		/// <returns>Returns the stream of content or <c>null</c>.</returns>
		public Stream LoadContent(string hash, LibraryLog log)
		{
			if (hash == null) { throw new ArgumentNullException("hash"); }
			if (hash.Length == 0) { throw new ArgumentException("Hash cannot be empty string.", "hash"); }

			lock (this.syncRoot)
			{
				string id;
				if (this.useRegistry)
				{
					id = this.GetIdFromRegistry(hash, log, false);
				}
				else
				{
					id = this.GetIdFromFile(hash, log, false);
				}

				if (string.IsNullOrEmpty(id))
					return null;

				// The returned stream is owned by the caller, who must dispose it; a null return
				// covers both an unknown key and a file that could not be opened.
				return this.OpenFile(id, log);
			}
		}

		#endregion

		#region Internals (registry)

		private string NewId()
		{
			// This produces a 36-character lowercase string such as
			// 1b4e28ba-2fa1-11d2-883f-0016d3cca427, which is safe to use as a file name.
			return System.Guid.NewGuid().ToString().ToLower(CultureInfo.InvariantCulture);
		}

		private string GetIdFromRegistry(string key, LibraryLog log, bool create)
		{
			string keyPath = Path.Combine(RegistryPath, this.CacheFolder);
			if (create)
			{
				using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(keyPath))
				{
					if (regKey == null)
					{
						LogHelper.WriteFormat(log, LogLevel.Error, this.LogSource, "Unable to create or open {0}, disabling {2} for {1}", new object[] { keyPath, key, this.FeatureName });
						return null;
					}

					string id = regKey.GetValue(key) as string;
					// An absent or empty stored value is replaced by a fresh id, so a create call
					// returns a usable id unless the key could not be opened.
					if (string.IsNullOrEmpty(id))
					{
						id = this.NewId();
						regKey.SetValue(key, id, RegistryValueKind.String);
					}

					return id;
				}
			}
			else
			{
				// A lookup opens the subkey read-only and never creates it; a missing subkey or
				// value yields null without logging.
				using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(keyPath, false))
				{
					if (regKey == null)
					{
						return null;
					}
					return regKey.GetValue(key) as string;
				}
			}
		}
		#endregion

		#region Internals (file)

		private string GetIdFromFile(string key, LibraryLog log, bool create)
		{
			// The mapping file name is the hex SHA-1 of the UTF-8 key, so any key, such as a URI,
			// gives a fixed-length valid file name.
			string hash = TextHelper.BytesToHex(HashingAlgorithm.ComputeHash(HashingAlgorithmId.SHA1, EncodingTools.UTF8.GetBytes(key)));
			string mapPath = this.GetFilePath(hash);

			try
			{
				if (!File.Exists(mapPath))
				{
					if (!create)
						return null;
				}
				else
				{
					using (FileStream input = gwytt.jvxya(mapPath, FileMode.Open, FileAccess.Read, FileShare.Read))
					using (StreamReader reader = new StreamReader(input, EncodingTools.UTF8))
					{
						while (true)
						{
							string line = reader.ReadLine();
							if (line == null)
								break;

							if (line.Length > 0)
							{
								// The split is at the last space, so keys may contain spaces but
								// ids may not; for example, "a b 123" gives key "a b" and id
								// "123". A separator of 0 would mean an empty key, which never
								// matches.
								int separator = line.LastIndexOf(' ');
								if (separator > 0 && line.Substring(0, separator) == key)
								{
									string id = line.Substring(separator + 1);
									// The carriage return is trimmed so that a line ending in CRLF
									// still yields a clean id.
									return id.TrimEnd('\r');
								}
							}
						}
					}
				}

				// This point is reached when the mapping file exists but no line matches the key;
				// a create call then appends a new line instead of rewriting the file.
				if (!create)
					return null;

				using (FileStream output = gwytt.jvxya(mapPath, FileMode.Append, FileAccess.Write, FileShare.None))
				{
					string newId = this.NewId();
					output.Seek(0L, SeekOrigin.End);
					vrtcn.mtwbl(output, EncodingTools.UTF8.GetBytes(key));
					vrtcn.mtwbl(output, Space);
					vrtcn.mtwbl(output, EncodingTools.UTF8.GetBytes(newId));
					vrtcn.mtwbl(output, NewLine);
					return newId;
				}
			}
			catch (UnauthorizedAccessException ex)
			{
				// Failures are logged only for create calls, so read-only lookups fail quietly and
				// return null.
				if (create)
					LogHelper.WriteFormat(log, LogLevel.Error, this.LogSource, "Unable to open hash mapping file '{0}', disabling {2} for path {1}: {3}", new object[] { mapPath, key, this.FeatureName, ex });
				return null;
			}
			catch (IOException ex)
			{
				if (create)
					LogHelper.WriteFormat(log, LogLevel.Error, this.LogSource, "Unable to open hash mapping file '{0}', disabling {2} for path {1}: {3}", new object[] { mapPath, key, this.FeatureName, ex });
				return null;
			}
		}
		#endregion
	}
}
