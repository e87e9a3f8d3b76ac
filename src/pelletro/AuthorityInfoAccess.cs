namespace pelletro
{
	using System.Collections;
	using System.Collections.Generic;
	using Org.BouncyCastle.Asn1;
	using Org.BouncyCastle.Asn1.X509;

	/// <summary>
	/// The access methods of an authority information access entry.
	/// </summary>
	internal enum AccessMethodKind
	{
		/// <summary>Another method (such as CA issuers).</summary>
		Other,
		/// <summary>An OCSP responder.</summary>
		Ocsp,
	}

	/// <summary>
	/// One entry of a certificate's authority information access extension.
	/// </summary>
	internal class AccessDescriptionEntry
	{
		/// <summary>
		/// The access method.
		/// </summary>
		public readonly AccessMethodKind Method;

		/// <summary>
		/// The URL of the location, or null when it is another kind of name.
		/// </summary>
		public readonly string Url;

		public AccessDescriptionEntry(AccessDescription description)
		{
			Method = description.AccessMethod.Equals(AccessDescription.IdADOcsp) ? AccessMethodKind.Ocsp : AccessMethodKind.Other;
			if (description.AccessLocation.TagNo == GeneralName.UniformResourceIdentifier)
				Url = DerIA5String.GetInstance(description.AccessLocation.Name).GetString();
		}
	}

	/// <summary>
	/// A certificate's authority information access extension.
	/// </summary>
	internal class AuthorityInfoAccess : IEnumerable<AccessDescriptionEntry>
	{
		private readonly List<AccessDescriptionEntry> entries = new List<AccessDescriptionEntry>();

		public AuthorityInfoAccess(byte[] extensionValue)
		{
			foreach (AccessDescription description in AuthorityInformationAccess.GetInstance(Asn1Object.FromByteArray(extensionValue)).GetAccessDescriptions())
				entries.Add(new AccessDescriptionEntry(description));
		}

		public int Count
		{
			get { return entries.Count; }
		}

		public IEnumerator<AccessDescriptionEntry> GetEnumerator()
		{
			return entries.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
