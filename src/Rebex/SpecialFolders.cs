/*
 * Static helpers for path and file-name checks, argument validation, platform and version
 * detection, timestamp comparison and small generic tasks. The static constructor builds the
 * character sets once from the platform properties. IsValidPath, GetInvalidFileNameChars,
 * GetInvalidPathChars and TrimTrailingSlashes then read those sets. CombinePath checks its
 * arguments, joins a relative path onto a base, and hands the result to CombinePathTrimPath for
 * splitting and optional normalization. Several platform properties return constants, so IsUnix is
 * false and IsWindows is true, and only the Windows branches below ever run.
 */
using Rebex;
using Rebex.Security.Cryptography;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Rebex
{
	internal static class SpecialFolders
	{
		public const string ODBC = "**********";

		#region private constructor

		private static readonly char[] invalidFileNameChars;
		private static readonly char[] invalidPathChars;

		public static readonly char[] allSlashes = { '/', '\\', };
		public static readonly char[] altSlashes = { '*', '?', };
		public static readonly char[] unixSlashes;
		public static readonly char[] pathSeparators;

		public static readonly Version emptyVersion = new Version(0, 0, 0, 0);

		/// <summary>
		/// Runs before any member is used. It reads only the IsWindows and separator properties,
		/// which touch no static field, so the arrays can be built here without depending on field
		/// initialization order.
		/// </summary>
		static SpecialFolders()
		{
			List<char> fileChars = new List<char>();

			// IsWindows is always true here, so the quote and angle-bracket characters are always
			// part of both sets.
			if (IsWindows)
			{
				fileChars.Add('\"');
				fileChars.Add('<');
				fileChars.Add('>');
			}
			fileChars.Add('|');

			// Adds the control characters 0 through 31, so any string holding one of them fails
			// IsValidPath.
			for (int i = 0x00; i < 0x20; i++)
				fileChars.Add((char)i);

			// Name characters start from the path set and add the separators, so any character
			// invalid in a path is also invalid in a name.
			List<char> pathChars = new List<char>(fileChars);
			pathChars.Add('/');

			if (IsWindows)
			{
				pathChars.Add('\\');
				pathChars.Add(':');
				pathChars.Add('*');
				pathChars.Add('?');
			}

			invalidFileNameChars = pathChars.ToArray();
			invalidPathChars = fileChars.ToArray();

			// On Windows the separators are '\\' and '/', which differ, so the else branch yields
			// two slashes, and those plus ':' as separators. The single-slash branch covers
			// platforms where both separator properties are the same character.
			if (DirectorySeparatorChar == AltDirectorySeparatorChar)
			{
				unixSlashes = new char[] { DirectorySeparatorChar };
				pathSeparators = new char[] { DirectorySeparatorChar, VolumeSeparatorChar };
			}
			else
			{
				unixSlashes = new char[] { DirectorySeparatorChar, AltDirectorySeparatorChar };
				pathSeparators = new char[] { DirectorySeparatorChar, AltDirectorySeparatorChar, VolumeSeparatorChar };
			}
		}

		#endregion

		#region Global variables

		public static CultureInfo InvariantCulture
		{
			get { return CultureInfo.InvariantCulture; }
		}

		#endregion

		#region Strings

		public static Regex WildcardToRegex(string filter, bool ignoreCase)
		{
			return WildcardToRegex(filter, ignoreCase, true, true);
		}

		/// <summary>
		/// Only '*' and '?' act as wildcards, and every other character matches literally. For
		/// example, "*.txt" escapes to "\*\.txt", becomes ".*\.txt", and with both marks becomes
		/// "^.*\.txt$". That matches "a.txt" but not "a.txt.bak".
		/// </summary>
		public static Regex WildcardToRegex(string filter, bool ignoreCase, bool includeStartMark, bool includeEndMark)
		{
			RegexOptions flags = RegexOptions.None;

			if (ignoreCase) flags = flags | RegexOptions.IgnoreCase;

//			Regex.Escape will transform '?' and '*' to '\? and '\*', we need to change it back
			filter = Regex.Escape(filter);
			filter = filter.Replace(@"\?", ".").Replace(@"\*", ".*");
		
			if (includeStartMark) filter = "^" + filter;
			if (includeEndMark) filter = filter + @"$";

			return new Regex(filter, flags);
		}

		/// <summary>
		/// Removes every trailing '/' or '\\'. A path made only of slashes, such as "///", trims to
		/// empty and comes back as a single DirectorySeparatorChar rather than an empty string.
		/// </summary>
		public static string TrimTrailingSlashes(string path)
		{
			path = path.TrimEnd(unixSlashes);
			if (path.Length == 0) path = DirectorySeparatorChar.ToString();
			return path;
		}

		#endregion

		#region Arguments

		public static void CheckMissing(object value, string paramName)
		{
			if (value == null) throw new ArgumentNullException(paramName);
		}

		/// <summary>
		/// A string of only whitespace counts as empty and throws ArgumentException rather than
		/// ArgumentNullException.
		/// </summary>
		public static void CheckMissingOrEmpty(string value, string paramName)
		{
			if (value == null) throw new ArgumentNullException(paramName);
			if (value.Trim().Length == 0) throw new ArgumentException(R._Common.EmptyNotAllowed, paramName);
		}

		public static void CheckInvalidPort(int value, string paramName)
		{
			// The valid range is 1 through IPEndPoint.MaxPort (65535), so port 0 is rejected as
			// well.
			if (value < 1 || value > IPEndPoint.MaxPort)
				throw pelletro.ArgumentErrors.OutOfRange(paramName, value, R._Common.InvalidPort);
		}

		public static void CheckNull(ArraySegment<byte> value, string paramName)
		{
			if (value.Array == null)
				throw new ArgumentException(paramName);
		}

		public static void CheckOverflow(byte[] buffer, int offset, int count)
		{
			CheckOverflow(buffer, "buffer", offset, "offset", count, "count");
		}

		/// <summary>
		/// The buffer is checked first, then offset, then count, and the first failure found is the
		/// one thrown. An offset equal to buffer.Length is allowed, which permits a zero-length
		/// range at the end.
		/// </summary>
		public static void CheckOverflow(byte[] buffer, string bufferName, int offset, string offsetName, int count, string countName)
		{
			if (buffer == null) throw new ArgumentNullException(bufferName);

			if (offset < 0 || offset > buffer.Length)
				throw pelletro.ArgumentErrors.OutOfRange(offsetName, offset, R._Common.OutOfArrayBounds);

			if (count < 0) throw pelletro.ArgumentErrors.OutOfRange(countName, count, R._Common.OutOfArrayBounds);

			// The sum can overflow int. For example, offset 10 plus count int.MaxValue wraps
			// negative, and the totalLength < 0 test catches that case.
			int totalLength = offset + count;
			if ((totalLength < 0 || totalLength > buffer.Length))
				throw pelletro.ArgumentErrors.OutOfRange(countName, count, R._Common.OutOfArrayBounds);
		}

		#endregion

		#region Versions

		public static Version GetAssemblyVersion(Assembly assembly)
		{
			if (assembly == null)
				throw new ArgumentNullException(nameof(assembly));

			return assembly.GetName().Version;
		}

		public static Version GetAssemblyVersion(Type type)
		{
			string assemblyName;
			int assemblyNameStart, assemblyNameEnd;

			if (type == null)
				throw new ArgumentNullException("type");

//			assembly version is extracted from AssemblyQualifiedName

//			 sample AssemblyQualifiedName for ArgumentNullException:
//			 "System.ArgumentNullException, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"

			assemblyName = type.AssemblyQualifiedName;
			assemblyNameStart = assemblyName.IndexOf(", Version=");
			if (assemblyNameStart < 0) { return new Version(0, 0); }
			assemblyNameStart += ", Version=".Length;

			assemblyNameEnd = assemblyName.IndexOf(", Culture=", assemblyNameStart);
			if (assemblyNameEnd < 0) { return new Version(0, 0); }
			assemblyName = assemblyName.Substring(assemblyNameStart, assemblyNameEnd - assemblyNameStart).Trim();

			// Version parses the cut substring, and text that is not a valid version string makes
			// this constructor throw.
			return new Version(assemblyName);
		}

		public static Version GetJustificationVersion()
		{
			return GetAssemblyVersion(typeof(SpecialFolders));
		}

		#endregion

		#region Environment

		public static string GetEnvironmentDescription()
		{
			Encoding encoding = EncodingTools.Default;
			CultureInfo culture = CultureInfo.CurrentCulture;

			// Culture and encoding fall back to the NA text when null, so the format always
			// receives two arguments.
			return string.Format(R._Common.EnvironmentDescriptionFormat,
				(culture != null ? culture.TwoLetterISOLanguageName : R._Common.NA),
				(encoding != null ? encoding.WebName : R._Common.NA));
		}

		/// <summary>
		/// Checks if running on the Compact Framework under Windows CE.
		/// </summary>
		internal static bool IsSmartDevice()
		{
			return IsCompactFramework && IsWindowsCE;
		}

		public static string GetPlatformDescription()
		{
			OperatingSystem candidate = Environment.OSVersion;
			string platformDescription = null, runtimeDescription;

			bool isWindows7, isNT;

			isWindows7 = isNT = false;

//			manually determine currenty platform and version
			switch (candidate.Platform)
			{
				case PlatformID.WinCE:
					// Major version 8 or higher on CE is reported as Windows Embedded Compact.
					// Lower versions are reported as Windows CE.
					platformDescription = candidate.Version.Major >= 8 ? "Windows Embedded Compact" : "Windows CE";
					break;

				case PlatformID.Win32NT:
					platformDescription = "Windows NT";
					isWindows7 = isNT = true;
					break;

				case PlatformID.Win32Windows:
					platformDescription = "Windows 95";
					isNT = true;
					break;
			}

			// Platforms not matched above, such as Unix or MacOSX, get the Unknown text and skip
			// the version formatting.
			if (platformDescription == null) platformDescription = R._Common.Unknown;
			else
			{
				Version version = candidate.Version;
				string v;
				if (isNT)
				{
					// NT-style versions are shown as major.minor.build, so 10.0.19045.0 becomes
					// "10.0.19045". Other versions keep all four parts.
					v = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", version.Major, version.Minor, version.Build);
				}
				else
				{
					v = version.ToString();
				}

				string sp = "";
				if (isWindows7)
				{
					if (CryptoHelper.FipsMode) sp = " DEP";
				}

				// IntPtr.Size * 8 gives the process bitness, 32 or 64.
				platformDescription = string.Format(R._Common.PlatformDescriptionFormat, platformDescription, v, IntPtr.Size * 8, sp);
			}

			runtimeDescription = Environment.Version.ToString();

			return string.Format(R._Common.EnvironmentPlatformDescriptionFormat, platformDescription, runtimeDescription);
		}

		public static void CheckPlatformSupported()
		{
			string platformSupportString = R._Common.NotSupportedPlatform + " ({0})";
			string message = string.Format(platformSupportString, PlatformName);

			// Any platform other than WinCE throws. On WinCE, runtimes older than 3.5 throw as
			// well. For example, 3.0 and 2.0 throw, while 3.5 and 3.9 pass.
			if (Environment.OSVersion.Platform != PlatformID.WinCE)
				throw new NotSupportedException(message);

			Version runtimeVersion = Environment.Version;
			if (runtimeVersion.Major < 3 || (runtimeVersion.Major == 3 && runtimeVersion.Minor < 5))
				throw new NotSupportedException(R._Common.NotSupportedFramework);
		}

		private static string PlatformName
		{
			get { return ""; }
		}

		public static string ProductInfo
		{
			get { return ""; }
		}

		public static char DirectorySeparatorChar
		{
			get { return Path.DirectorySeparatorChar; }
		}

		public static char AltDirectorySeparatorChar
		{
			get { return Path.AltDirectorySeparatorChar; }
		}

		public static char VolumeSeparatorChar
		{
			get { return Path.VolumeSeparatorChar; }
		}

		public static int CurrentThreadId
		{
			get { return Thread.CurrentThread.ManagedThreadId; }
		}

#endregion

#region Helpers for accessing files

		public static char[] GetInvalidFileNameChars()
		{
			// Returns a copy so callers cannot alter the shared array that IsValidPath reads.
			return (char[]) invalidFileNameChars.Clone();
		}

		public static char[] GetInvalidPathChars()
		{
			return (char[]) invalidPathChars.Clone();
		}

		public static bool IsValidPath(string path) 
		{
			if (path == null) throw new ArgumentNullException("path");
			return path.IndexOfAny(invalidPathChars) < 0;
		}

		public static string CombinePath(string path, string format, char[] separators)
		{
			return CombinePath(path, format, separators, false, false);
		}

		/// <summary>
		/// A path that starts with a separator is treated as already rooted, so format is ignored.
		/// For example, ("/x", "/a") gives "/x". Otherwise the result is format + separators[0] +
		/// path, so ("b", "/a") gives "/a/b". An empty path returns format unchanged, without
		/// normalization.
		/// </summary>
		public static string CombinePath(string path, string format, char[] separators, bool normalize, bool keepTrailingSeparator)
		{
			if (path == null) throw new ArgumentNullException("path");
			if (format == null) throw new ArgumentNullException("format");
			if (format.Length == 0) throw new ArgumentException(R._Common.EmptyNotAllowed, "format");
			if (separators == null) throw new ArgumentNullException("separators");
			if (separators.Length == 0) throw new ArgumentException(R._Common.EmptyArrayNotAllowed, "separators");

			if (path.Length == 0) return format;

			if (Array.IndexOf(separators, path[0]) >= 0)
				return CombinePathTrimPath(path, separators, normalize, keepTrailingSeparator);

			return CombinePathTrimPath(string.Concat(format, separators[0], path), separators, normalize, keepTrailingSeparator);
		}

		public static string CombinePathTrimPath(string path, char[] separators, bool normalize, bool keepTrailingSeparator)
		{
			if (path == null) throw new ArgumentNullException("path");
			if (path.Length == 0) throw new ArgumentException(R._Common.EmptyNotAllowed, "path");
			if (separators == null) throw new ArgumentNullException("separators");
			if (separators.Length == 0) throw new ArgumentException(R._Common.EmptyArrayNotAllowed, "separators");

			string separator = separators[0].ToString();

			// The leading-separator check is made before trimming, so a rooted path keeps its root
			// even after the trailing separators are removed.
			bool prefix = Array.IndexOf(separators, path[0]) >= 0;

			int originalLength = path.Length;
			path = path.TrimEnd(separators);
			// A path made only of separators, such as "///", collapses to a single separator. The
			// trailing flag is not applied in this case.
			if (path.Length == 0)
				return separator;

			bool trailing = keepTrailingSeparator && path.Length < originalLength;

			int parentCount = 0;

			List<string> entries = new List<string>();

			// Empty segments from doubled separators are dropped. With normalize on, "." is
			// removed, and ".." removes the previous entry. For example, "a/./b/../c" becomes
			// "a/c".
			string[] segments = path.Split(separators);
			for (int i = 0; i < segments.Length; i++)
			{
				switch (segments[i])
				{
					case "":
						continue;
					case ".":
						if (!normalize)
							entries.Add(segments[i]);
						break;
					case "..":
						// A ".." with no earlier entry to remove is counted in parentCount
						// instead, so it is not lost from a relative path.
						if (!normalize)
							entries.Add(segments[i]);
						else if (entries.Count > 0)
							entries.RemoveAt(entries.Count - 1);
						else
							parentCount++;
						break;
					default:
						entries.Add(segments[i]);
						break;
				}
			}

			// Counted ".." segments go back in front only for relative paths. So with normalize
			// on, "../x" stays "../x", while "/../x" becomes "/x" because nothing can rise above
			// the root.
			if (!prefix)
			{
				for (int i = 0; i < parentCount; i++)
					entries.Insert(i, "..");
			}

			if (entries.Count == 0) 
			{
				if (prefix)
					return separator;
				// A relative path that normalizes to nothing, such as "a/..", becomes ".". A
				// rooted path instead returns just the separator.
				path = ".";
			}
			else if (entries.Count == 1)
			{
				path = entries[0];
			}
			else
			{
				path = String.Join(separator, entries.ToArray());
			}

			if (prefix)
				path = separator + path;

			// The trailing separator is restored only if keepTrailingSeparator was set and the
			// input actually ended with one. For example, "a/b/" stays "a/b/".
			if (trailing)
				return path + separator;

			return path;
		}

		public static int? ComparePathTimestamps(DateTime? leftSide, DateTime? rightSide, TimeComparisonGranularity granularity)
		{
			// Returns null when either side is null. Otherwise it returns the sign-style result of
			// DateTime.CompareTo.
			if (leftSide != null && rightSide != null)
			{
				DateTime left = leftSide.Value, right = rightSide.Value;

				// The values are converted to UTC only when both kinds are known and they differ.
				// An Unspecified value paired with Local or Utc is compared by its raw ticks.
				if (left.Kind != DateTimeKind.Unspecified && right.Kind != DateTimeKind.Unspecified && left.Kind != right.Kind)
				{
					left = left.ToUniversalTime();
					right = right.ToUniversalTime();
				}

				switch (granularity)
				{
					case TimeComparisonGranularity.Seconds:
						// Rebuilding from calendar parts drops milliseconds and sub-millisecond
						// ticks, so 12:00:05.900 and 12:00:05.100 compare equal.
						left = new DateTime(left.Year, left.Month, left.Day, left.Hour, left.Minute, left.Second);
						right = new DateTime(right.Year, right.Month, right.Day, right.Hour, right.Minute, right.Second);
						break;

					case TimeComparisonGranularity.TwoSeconds:
						// Clearing the lowest bit rounds the second down to an even value. For
						// example, 37 becomes 36, so :36 and :37 compare equal, while :37 and :38
						// do not.
						left = new DateTime(left.Year, left.Month, left.Day, left.Hour, left.Minute, left.Second & ~1);
						right = new DateTime(right.Year, right.Month, right.Day, right.Hour, right.Minute, right.Second & ~1);
						break;

					case TimeComparisonGranularity.Days:
						left = left.Date;
						right = right.Date;
						break;

					case TimeComparisonGranularity.None:
						break;

					default:
						throw pelletro.ArgumentErrors.OutOfRange("granularity", granularity, R._Common.InvalidTimestampCompareGranularity);
				}

				return left.CompareTo(right);
			}

			return null;
		}

#endregion

#region Platform-dependent characters and abilities

		public static bool IsWindows
		{
			get { return !IsUnix; }
		}

		public static bool IsWindows8OrNewer
		{
			get
			{
				OperatingSystem candidate = Environment.OSVersion;
				// Only Win32NT qualifies. Versions 6.2 and above count as newer, so 6.1 gives
				// false and 6.2 or 10.0 gives true.
				if (candidate.Platform != PlatformID.Win32NT)
					return false;

				Version os = candidate.Version;
				if (os.Major > 6)
					return true;
				if (os.Major == 6)
					return os.Minor >= 2;
				return false;
			}
		}

		public static bool IsWindowsVista
		{
			get
			{
				OperatingSystem candidate = Environment.OSVersion;
				if (candidate.Platform == PlatformID.Win32NT)
				{
					Version os = candidate.Version;
					// Only version 6.0 exactly counts as Vista. Version 6.1 and later return false
					// here, unlike IsWindowsVistaOrNewer.
					return os.Major == 6 && os.Minor == 0;
				}
				return false;
			}
		}

		public static bool IsWindows2000
		{
			get
			{
				return false;
			}
		}

		public static bool IsWindowsCE
		{
			get { return false; }
		}

		public static bool IsUnix
		{
			get { return false; }
		}

		public static bool IsMonoRuntime
		{
			get { return false; }
		}

		public static bool IsCompactFramework
		{
			get { return false; }
		}

		public static bool IsSilverlight
		{
			get { return false; }
		}

		public static bool IsWindowsPhone
		{
			get { return false; }
		}

		public static bool IsWindowsStore
		{
			get { return false; }
		}

		public static bool IsFullFramework
		{
			get { return true; }
		}

		public static bool IsWindowsLike
		{
			// IsWindows is always true, so this property is always true as well.
			get { return IsWindows || IsMonoRuntime; }
		}

		public static bool IsWindowsVistaOrNewer
		{
			get
			{
				OperatingSystem candidate = Environment.OSVersion;
				if (candidate.Platform != PlatformID.Win32NT)
					return false;

				Version os = candidate.Version;
				return os.Major >= 6;
			}
		}

		#endregion

		public static bool IsDotNetCF39Plus
		{
			get
			{
				Version runtimeVersion = Environment.Version;
				// Runtime 3.9 and any major version above 3 return true. For example, 3.5 gives
				// false and 4.0 gives true.
				return runtimeVersion.Major > 3 || (runtimeVersion.Major == 3 && runtimeVersion.Minor >= 9);
			}
		}

		#region Product version extraction

		private static Version _internalNETCFVersion;

		/// <summary>
		/// Returns the .NET CF applicable product version.
		/// </summary>
		/// <returns>.NET CF version.</returns>
		public static Version InternalNETCFVersion
		{
			get
			{
				if (_internalNETCFVersion == null)
				{
					_internalNETCFVersion = emptyVersion;
					try
					{
						// typeof(int).GetType() is the runtime type of a Type object, so the
						// version read comes from the assembly that defines it.
						System.Type type = typeof(int).GetType();

						_internalNETCFVersion = type.Assembly.GetName().Version;
					}
					catch
					{
					}
				}

				return _internalNETCFVersion;
			}
		}

		#endregion

		#region ParseInt32
		
		internal delegate T ParseText<T>(string text);

		internal static bool ParseResult<T>(ParseText<T> convertMethod, bool checkDigits, string text, out T result)
		{
			result = default(T);

			if (text == null)
			{
				return false;
			}

			// When checkDigits is set, only digits and '-' may appear, so "+5", " 5" and "1,000"
			// are rejected before parsing. Text like "--5" passes this check but fails in the
			// parse and returns false.
			if (checkDigits)
			{
				for (int i = 0; i < text.Length; i++)
				{
					if (text[i] != '-' && !char.IsDigit(text[i])) return false;
				}
			}

			// Format and overflow failures become a false result with result left at default. For
			// example, "99999999999" returns false and 0. Any other exception from convertMethod
			// still propagates.
			try
			{
				result = convertMethod(text);
				return true;
			}
			catch (FormatException)
			{
			}
			catch (OverflowException)
			{
			}

			return false;
		}

		public static bool TryParseInt32(string text, out int result)
		{
			return ParseResult<int>(int.Parse, true, text, out result);
		}
		#endregion

		#region URLs

		public static bool HasValidPathSyntax(string path)
		{
			if (string.IsNullOrEmpty(path))
				return true;

			if (path.IndexOf('\0') >= 0)
				return false;

			if (path.Split('/').Length > 2)
				return false;

			if (path.Split('\\').Length > 2)
				return false;

			return true;
		}

		#endregion

		#region Timers

		public static IDisposable CreateTimer(Action callback, int periodInMilliseconds)
		{
			return CreateTimer(callback, null, periodInMilliseconds);
		}

		public static IDisposable CreateTimer(Action callback, Action<Exception> callbackError, int periodInMilliseconds)
		{
			TimerCallback timerCallbackDelegate = null;
			Action tempCallback = callback;
			Action<Exception> tempCallbackError = null;

			if (callbackError != null)
				tempCallbackError = callbackError;

			// Exceptions thrown by callback are passed to callbackError. If no error handler was
			// given, they are swallowed so they do not escape the timer thread.
			timerCallbackDelegate = (state) =>
				{
					try
					{
						tempCallback();
					}
					catch (Exception ex)
					{
						if (tempCallbackError != null)
							tempCallbackError(ex);
					}
				};

			return CryptoHelper2.CreateCryptoTimer(timerCallbackDelegate, null, periodInMilliseconds);
		}

		#endregion

		#region Generic helpers

		public static T MinimalOf<T>(params T[] values) where T : IComparable
		{
			// An empty array throws IndexOutOfRangeException. Only a strictly smaller value
			// replaces the current result, so on ties the earliest value is kept.
			T result = values[0];

			for (int i = 1; i < values.Length; i++)
			{
				if (result.CompareTo(values[i]) > 0)
					result = values[i];
			}

			return result;
		}

/// <summary>
/// Converts a DateTime to UTC if needed.
/// </summary>
		public static DateTime ToUtcDateTimeIfNeeded(DateTime dateTime)
		{
			switch (dateTime.Kind)
			{
				case DateTimeKind.Utc:
					return dateTime;
				case DateTimeKind.Unspecified:
					// An Unspecified value is relabelled as UTC with its ticks unchanged, not
					// shifted from local time. Only Local values go through ToUniversalTime.
					return new DateTime(dateTime.Ticks, DateTimeKind.Utc);
				default:
					return dateTime.ToUniversalTime(); 
			}
		}

		public static void Swap<T>(ref T left, ref T right)
		{
			T temp = left;
			left = right;
			right = temp;
		}


		/// <summary>
		/// Automatically performs <see cref="IDisposable.Dispose"/> on the object if possible.
		/// </summary>
		/// <param name="objectToDispose">Arbitrary value that is automatically disposed of.</param>
		/// <returns>True if the object was actually disposed of, false otherwise.</returns>
		public static bool ImplicitDispose(object objectToDispose)
		{
			if (objectToDispose is IDisposable disposable)
			{
				disposable.Dispose();
				return true;
			}

			return false;
		}
		#endregion
	}
}
