/*
 * Keeps a fixed list of encoding names and reports whether an Encoding's WebName matches one of
 * them. The list is built once in the static constructor. IsKnown scans it linearly, ignoring
 * case.
 */
using System;
using System.Text;

namespace pelletro
{
	internal static class KnownEncodings
	{
		/// <summary>
		/// Assigned only in the static constructor and read by IsKnown. It is not changed
		/// afterwards.
		/// </summary>
		private static string[] names;

		static KnownEncodings()
		{
			string[] f;

			// Because matching ignores case, case-only variants such as "cp1252" and "CP1252", or
			// "IBM819" and "ibm819", match the same WebNames. Such duplicates only lengthen the
			// scan.
			f = new[]
			{
				"utf-8",
				"us-ascii",
				"windows-1252",
				"iso-ir-6",
				"ANSI_X3.4-1968",
				"ANSI_X3.4-1986",
				"ascii",
				"cp1252",
				"CP1252",
				"csISO2022KR",
				"csISOLatin1",
				"csISOLatinHebrew",
				"csKOI8R",
				"csPC850Multilingual",
				"csShiftJIS",
				"csUnicode",
				"csUnicode11UTF7",
				"csUTF8",
				"cyrillic",
				"hebrew",
				"IBM00858",
				"IBM437",
				"IBM850",
				"IBM860",
				"IBM861",
				"IBM863",
				"IBM865",
				"IBM869",
				"ibm819",
				"iso-8859-1",
				"iso-8859-15",
				"iso-8859-2",
				"iso-8859-5",
				"iso-8859-6",
				"iso-8859-7",
				"iso-8859-8",
				"iso-8859-9",
				"iso8859-1",
				"iso8859-15",
				"iso8859-2",
				"iso8859-3",
				"iso8859-4",
				"iso8859-5",
				"iso8859-6",
				"iso8859-7",
				"iso8859-8",
				"iso8859-9",
				"iso_8859-1",
				"main.ascii",
				"num.850",
				"cs850",
				"850",
				"latin1",
				"greek",
				"l1",
				"csiso2022kr",
				"euc-kr",
				"cn-gb",
				"csgb2312",
				"csbig5",
				"cp866",
				"czech",
				"csisolatincyrillic",
				"csibm861",
				"csibm865",
				"csibm863",
				"csibm860",
				"csibm857",
				"csibm850",
				"csisolatinarabic",
				"csisolatingreek",
				"ECMA-cyrillic",
				"cp932",
				"IBM819",
				"latin4",
				"latin6",
				"latin8",
				"latin9",
				"latin2",
				"latin5",
				"l8",
				"l4",
				"l6",
				"l2",
				"l9",
				"koi",
				"extended_unix_code_packed_format_for_japanese",
				"emm860text",
				"emm850text",
				"mscs861",
				"mscs850",
				"cp860",
				"cp863",
				"cp869",
				"cp861",
				"usvideotex"
			};

			names = f;
		}

		internal static bool IsKnown(Encoding encoding)
		{
			// Passing a null encoding throws a NullReferenceException when WebName is read below.
			string[] f = names;
			for (int i = 0, h = f.Length; i < h; i++)
			{
				string j = f[i];
				// An ordinal, case-insensitive comparison avoids culture-specific casing rules.
				// The method returns on the first match, and false only after every name has been
				// checked.
				if (String.Compare(j, encoding.WebName, StringComparison.OrdinalIgnoreCase) == 0)
					return true;
			}
			return false;
		}
	}
}
