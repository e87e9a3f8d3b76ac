/*
 * Parses X.500 distinguished-name attributes. It maps attribute names and OIDs to shared
 * descriptors, and turns a textual attribute value into an ASN.1 string or octet string. The
 * static constructor fills a fixed table and indexes it twice: once by OID and once by lowercased
 * friendly and alternate names. FromOid and FromName look up those indexes. CreateValue then
 * either hex-decodes a value or sends it through Unescape, which picks the string type as it
 * copies characters. That choice is held in the instance field currentStringType, so it is
 * meaningful only for the duration of one Unescape call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace pelletro
{
	/// <summary>
	/// Table entries are single shared instances returned by both lookups, and PreferredStringType
	/// has a public setter, so changing it on a looked-up entry changes the starting type for every
	/// later value built from that entry.
	/// </summary>
	internal class X500NameAttribute
	{
		private const string OidPrefix = "OID.";

		/// <summary>
		/// Working type for the value being unescaped. Unescape resets it from PreferredStringType,
		/// and after that only PromoteStringType changes it.
		/// </summary>
		private Asn1Tag currentStringType;

		private static X500NameAttribute[] knownAttributes;

		/// <summary>
		/// Keys are bare OIDs, without the prefix that FromOid strips, and they are compared
		/// case-sensitively with the default comparer.
		/// </summary>
		private static Dictionary<string, X500NameAttribute> attributesByOid;

		/// <summary>
		/// Holds both friendly and alternate names, lowercased with the invariant culture, so every
		/// lookup must lowercase its key the same way.
		/// </summary>
		private static Dictionary<string, X500NameAttribute> attributesByName;

		private string oid;

		private string friendlyName;

		private Asn1Tag preferredStringType;

		private string[] alternateNames;

		public string Oid
		{
			get
			{
				return oid;
			}
			private set
			{
				oid = value;
			}
		}

		public string FriendlyName
		{
			get
			{
				return friendlyName;
			}
			private set
			{
				friendlyName = value;
			}
		}

		/// <summary>
		/// Starting type that Unescape widens from; it is the narrowest type a created string can
		/// have.
		/// </summary>
		public Asn1Tag PreferredStringType
		{
			get
			{
				return preferredStringType;
			}
			set
			{
				preferredStringType = value;
			}
		}

		/// <summary>
		/// Never null once constructed, because the main constructor swaps null for an empty array.
		/// </summary>
		public string[] AlternateNames
		{
			get
			{
				return alternateNames;
			}
			private set
			{
				alternateNames = value;
			}
		}

		static X500NameAttribute()
		{
			// Thirty-nine entries. Entries 3 and 38 start from IA5String with no alternate names,
			// and the rest start from PrintableString. Entries 9, 11, 20, 28, 30, 33 and 37 each
			// add one alternate name.
			X500NameAttribute[] attributes = new X500NameAttribute[39];
			attributes[0] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55424), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55444));
			attributes[1] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55480), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(3898));
			attributes[2] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(51706), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55498));
			attributes[3] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55506), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55562), Asn1Tag.IA5String, new string[0]);
			attributes[4] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55570), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55590));
			attributes[5] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55616), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55636));
			attributes[6] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55680), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55700));
			attributes[7] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55726), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55746));
			attributes[8] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55798), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55818));
			attributes[9] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55860), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55880), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55886));
			attributes[10] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55908), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55928));
			attributes[11] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55962), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55982), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(55988));
			attributes[12] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56008), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56028));
			attributes[13] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56078), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56096));
			attributes[14] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56102), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56122));
			attributes[15] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56134), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56154));
			attributes[16] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56160), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56180));
			attributes[17] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56188), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56208));
			attributes[18] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56264), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56284));
			attributes[19] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56314), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56334));
			attributes[20] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56358), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56378), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56392));
			attributes[21] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56422), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56442));
			attributes[22] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56492), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56512));
			attributes[23] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56550), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56570));
			attributes[24] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56598), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56618));
			attributes[25] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56644), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56664));
			attributes[26] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56682), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56700));
			attributes[27] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56728), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56746));
			attributes[28] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56754), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56772), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56778));
			attributes[29] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56786), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56804));
			attributes[30] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56820), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56840), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56854));
			attributes[31] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56888), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56908));
			attributes[32] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56962), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(56982));
			attributes[33] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(57008), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(57028), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(57034));
			attributes[34] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(57048), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(57102));
			attributes[35] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(57112), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(57132));
			attributes[36] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(57160), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(57180));
			attributes[37] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(57208), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(57228), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(57252));
			attributes[38] = new X500NameAttribute(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(51724), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(57278), Asn1Tag.IA5String, new string[0]);
			knownAttributes = attributes;
			attributesByOid = new Dictionary<string, X500NameAttribute>();
			// Dictionary.Add throws on a duplicate key, so every OID in the table must be distinct
			// or the type initializer fails.
			for (int i = 0; i < knownAttributes.Length; i++)
			{
				attributesByOid.Add(knownAttributes[i].Oid, knownAttributes[i]);
			}
			attributesByName = new Dictionary<string, X500NameAttribute>();
			// The same uniqueness rule applies across all friendly and alternate names together,
			// after lowercasing.
			for (int j = 0; j < knownAttributes.Length; j++)
			{
				attributesByName.Add(knownAttributes[j].FriendlyName.ToLower(CultureInfo.InvariantCulture), knownAttributes[j]);
				string[] names = knownAttributes[j].AlternateNames;
				for (int k = 0; k < names.Length; k++)
				{
					string name = names[k];
					attributesByName.Add(name.ToLower(CultureInfo.InvariantCulture), knownAttributes[j]);
				}
			}
		}

		/// <summary>
		/// Accepts an OID with or without the prefix. A known OID returns the shared table entry.
		/// An unknown one gets a new descriptor whose friendly name is the prefixed form; it
		/// defaults to PrintableString and is not added to either dictionary.
		/// </summary>
		public static X500NameAttribute FromOid(string oid)
		{
			int prefixIndex = oid.IndexOf(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(53022), StringComparison.OrdinalIgnoreCase);
			string name;
			// With no prefix found, the caller's string is the bare OID and the name gets the
			// prefix prepended. Otherwise the string is kept as the name, and as many leading
			// characters as the prefix holds are cut off to form the OID.
			if (prefixIndex < 0)
			{
				name = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(53022) + oid;
			}
			else
			{
				name = oid;
				oid = oid.Substring(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(53022).Length);
			}
			if (attributesByOid.ContainsKey(oid))
			{
				return attributesByOid[oid];
			}
			return new X500NameAttribute(oid, name);
		}

		/// <summary>
		/// Matching is case-insensitive through invariant lowercasing. Unlike FromOid, an unknown
		/// name never produces a new descriptor; it throws vysvl with the name placed in the
		/// formatted message.
		/// </summary>
		public static X500NameAttribute FromName(string name)
		{
			if (!attributesByName.TryGetValue(name.ToLower(CultureInfo.InvariantCulture), out var value))
			{
				string format = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(57284);
				object[] args = new object[1];
				args[0] = name;
				throw new vysvl(TextHelper.Format(format, args));
			}
			return value;
		}

		/// <summary>
		/// Attributes made without an explicit type default to PrintableString as the narrowest starting
		/// type.
		/// </summary>
		public X500NameAttribute(string oid, string friendlyName, params string[] alternateNames)
			: this(oid, friendlyName, Asn1Tag.PrintableString, alternateNames)
		{
		}

		/// <summary>
		/// A null passed explicitly for the params array becomes an empty array, which the static
		/// constructor relies on when it reads AlternateNames.Length.
		/// </summary>
		public X500NameAttribute(string oid, string friendlyName, Asn1Tag preferredStringType, params string[] alternateNames)
		{
			Oid = oid;
			FriendlyName = friendlyName;
			PreferredStringType = preferredStringType;
			string[] names = alternateNames;
			if (alternateNames == null)
			{
				names = new string[0];
			}
			AlternateNames = names;
		}

		/// <summary>
		/// An empty string throws. A leading '#' means hex-encoded bytes, so "#0401" yields an
		/// octet string built from HexToBytes("0401"). Anything else is unescaped and then encoded
		/// according to the string type Unescape chose.
		/// </summary>
		public IAsn1Value CreateValue(string text)
		{
			if (text.Length < 1)
			{
				throw new vysvl(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(57426));
			}
			if (text[0] == '#')
			{
				// A lone "#" has no hex digits and is rejected before decoding.
				if (text.Length == 1)
				{
					throw new vysvl(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(57622));
				}
				byte[] value = TextHelper.HexToBytes(text.Substring(1));
				return new Asn1OctetStringValue(value);
			}
			StringBuilder stringBuilder = new StringBuilder();
			// Must run before the encoding choice below, because its return value decides between
			// UTF-16 and UTF-8 bytes.
			Asn1Tag stringType = Unescape(text, stringBuilder);
			// Only BmpString values are stored as big-endian UTF-16. Every other string type is stored
			// as UTF-8 bytes.
			byte[] innerValue = ((stringType == Asn1Tag.BmpString) ? Encoding.BigEndianUnicode.GetBytes(stringBuilder.ToString()) : Encoding.UTF8.GetBytes(stringBuilder.ToString()));
			// The tag chosen by Unescape travels with the encoded bytes.
			return new Asn1String(stringType, innerValue);
		}

		/// <summary>
		/// Copies the unescaped characters into builder and returns the widest type that any
		/// character required. Surrounding quotes are removed only when both the first and last
		/// characters are quotes, so "\"a b\"" becomes a b.
		/// </summary>
		private Asn1Tag Unescape(string text, StringBuilder builder)
		{
			if (text[0] == '"' && text[text.Length - 1] == '"')
			{
				text = text.Substring(1, text.Length - 2);
			}
			// Reset on every call so a previous value's promotions do not leak into this one.
			currentStringType = PreferredStringType;
			for (int i = 0; i < text.Length; i++)
			{
				// Any char at or above U+007F forces BmpString. Because of PromoteStringType, nothing
				// later in the value can narrow it again.
				if (text[i] >= '\u007f')
				{
					PromoteStringType(Asn1Tag.BmpString);
					builder.Append(text[i]);
					continue;
				}
				if (text[i] == '\\')
				{
					// A backslash at the very end yields '\0', which falls to the default branch
					// and throws there.
					char next = i + 1 < text.Length ? text[i + 1] : '\0';
					switch (next)
					{
					// These special characters are copied literally without changing the type, so
					// "a\,b" becomes a,b.
					case ' ':
					case '"':
					case '#':
					case '+':
					case ',':
					case ';':
					case '<':
					case '=':
					case '>':
					case '\\':
						if (i + 1 >= text.Length)
						{
							throw new vysvl(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(57784));
						}
						i++;
						builder.Append(text[i]);
						break;
					// Anything else after a backslash is taken as a two-digit hex byte, and the
					// type is at least T61String.
					default:
						if (i + 1 >= text.Length)
						{
							throw new vysvl(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(57966));
						}
						PromoteStringType(Asn1Tag.T61String);
						// Two hex digits after a backslash give exactly one byte, so "\41" appends
						// U+0041. Consecutive escaped bytes are decoded together as UTF-8, so a
						// multi-byte sequence becomes one character.
						List<byte> escapedBytes = new List<byte>();
						escapedBytes.Add(TextHelper.HexToBytes(text.Substring(i + 1, 2))[0]);
						i += 2;
						// Trace for "\C3\A9": the first pair gives C3 and leaves i on '3'. The
						// loop sees '\', 'A' and '9', adds A9, and moves i to '9'. The bytes then
						// decode to U+00E9. That character bypasses the U+007F check above, so the
						// type stays T61String.
						while (i + 3 < text.Length && text[i + 1] == '\\' && Uri.IsHexDigit(text[i + 2]) && Uri.IsHexDigit(text[i + 3]))
						{
							escapedBytes.Add(TextHelper.HexToBytes(text.Substring(i + 2, 2))[0]);
							i += 3;
						}
						AppendEscapedBytes(escapedBytes.ToArray(), builder);
						break;
					}
					continue;
				}
				// An unescaped quote is dropped, and the character after it is appended without
				// any type check, so a"b becomes ab.
				if (text[i] == '"')
				{
					i++;
					builder.Append(text[i]);
					continue;
				}
				// '&' and '_' are not in the printable set, but here they force BmpString, not IA5String.
				if (IsUnicodeOnlySymbol(text[i]))
				{
					PromoteStringType(Asn1Tag.BmpString);
				}
				else if (!IsLetter(text[i]) && !IsDigit(text[i]) && !IsPrintableSymbol(text[i]))
				{
					// Characters outside ASCII letters, digits and the printable symbols, such as
					// '@' or '*', need IA5String.
					PromoteStringType(Asn1Tag.IA5String);
				}
				builder.Append(text[i]);
			}
			return currentStringType;
		}

		/// <summary>
		/// Only ASCII letters count, unlike char.IsLetter, so accented letters never reach this
		/// path; they are caught by the U+007F check first.
		/// </summary>
		private static bool IsLetter(char c)
		{
			if ('a' <= c && c <= 'z')
			{
				return true;
			}
			return 'A' <= c && c <= 'Z';
		}

		private static bool IsDigit(char c)
		{
			return '0' <= c && c <= '9';
		}

		/// <summary>
		/// The decoder throws on invalid UTF-8 instead of inserting replacement characters, which
		/// lets the fallback below take over.
		/// </summary>
		private static void AppendEscapedBytes(byte[] bytes, StringBuilder builder)
		{
			try
			{
				builder.Append(new UTF8Encoding(false, true).GetString(bytes));
			}
			catch (DecoderFallbackException)
			{
				// On invalid UTF-8, each byte becomes the character with the same code, so bytes
				// C3 28 become "Ã(".
				for (int i = 0; i < bytes.Length; i++)
				{
					builder.Append((char)bytes[i]);
				}
			}
		}

		/// <summary>
		/// These are the non-alphanumeric characters of the ASN.1 PrintableString set. Together
		/// with ASCII letters and digits, they leave the type unchanged.
		/// </summary>
		public static bool IsPrintableSymbol(char c)
		{
			return c switch
			{
				' ' => true, 
				'\'' => true, 
				'(' => true, 
				')' => true, 
				'+' => true, 
				',' => true, 
				'-' => true, 
				'.' => true, 
				'/' => true, 
				':' => true, 
				'=' => true, 
				'?' => true, 
				_ => false, 
			};
		}

		/// <summary>
		/// Checked before IsPrintableSymbol in Unescape, so these two characters go straight to
		/// BmpString.
		/// </summary>
		public static bool IsUnicodeOnlySymbol(char c)
		{
			return c switch
			{
				'&' => true, 
				'_' => true, 
				_ => false, 
			};
		}

		private void PromoteStringType(Asn1Tag stringType)
		{
			// Once the type is BmpString it stays BmpString for the rest of the value. Any other promotion
			// replaces the current type outright, so a later IA5String can overwrite an earlier T61String,
			// and the last non-BmpString promotion wins.
			if (currentStringType != Asn1Tag.BmpString)
			{
				currentStringType = stringType;
			}
		}
	}
}
