namespace pelletro
{
	using System.Collections;
	using System.Collections.Generic;
	using Org.BouncyCastle.Asn1;
	using Org.BouncyCastle.Asn1.X509;

	/// <summary>
	/// The access methods of an authority information access entry.
	/// </summary>
	internal enum moadz
	{
		/// <summary>Another method (such as CA issuers).</summary>
		Other,
		/// <summary>An OCSP responder.</summary>
		fvnon,
	}

	/// <summary>
	/// One entry of a certificate's authority information access extension.
	/// </summary>
	internal class xebvw
	{
		/// <summary>
		/// The access method.
		/// </summary>
		public readonly moadz uugyn;

		/// <summary>
		/// The URL of the location, or null when it is another kind of name.
		/// </summary>
		public readonly string hiags;

		public xebvw(AccessDescription description)
		{
			uugyn = description.AccessMethod.Equals(AccessDescription.IdADOcsp) ? moadz.fvnon : moadz.Other;
			if (description.AccessLocation.TagNo == GeneralName.UniformResourceIdentifier)
				hiags = DerIA5String.GetInstance(description.AccessLocation.Name).GetString();
		}
	}

	/// <summary>
	/// A certificate's authority information access extension.
	/// </summary>
	internal class mgdoo : IEnumerable<xebvw>
	{
		private readonly List<xebvw> entries = new List<xebvw>();

		public mgdoo(byte[] extensionValue)
		{
			foreach (AccessDescription description in AuthorityInformationAccess.GetInstance(Asn1Object.FromByteArray(extensionValue)).GetAccessDescriptions())
				entries.Add(new xebvw(description));
		}

		public int Count
		{
			get { return entries.Count; }
		}

		public IEnumerator<xebvw> GetEnumerator()
		{
			return entries.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
