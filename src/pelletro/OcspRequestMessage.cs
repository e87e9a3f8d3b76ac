namespace pelletro
{
	using System;
	using System.Collections.Generic;
	using Org.BouncyCastle.Asn1;
	using Org.BouncyCastle.Asn1.Ocsp;
	using Org.BouncyCastle.Asn1.X509;

	/// <summary>
	/// An extension of an OCSP request.
	/// </summary>
	internal class OcspRequestExtension
	{
		private readonly DerObjectIdentifier oid;
		private readonly byte[] value;

		private OcspRequestExtension(DerObjectIdentifier oid, byte[] value)
		{
			this.oid = oid;
			this.value = value;
		}

		/// <summary>
		/// The nonce extension carrying the given bytes.
		/// </summary>
		public static OcspRequestExtension CreateNonce(byte[] nonce)
		{
			return new OcspRequestExtension(OcspObjectIdentifiers.PkixOcspNonce, new DerOctetString(nonce).GetEncoded());
		}

		internal void AddTo(IDictionary<DerObjectIdentifier, X509Extension> extensions)
		{
			extensions.Add(oid, new X509Extension(false, new DerOctetString(value)));
		}
	}

	/// <summary>
	/// An OCSP request for one certificate; it is only written (DerWriter), never read.
	/// </summary>
	internal class OcspRequestMessage : IAsn1Value
	{
		private readonly OcspRequestExtension[] extensions;

		/// <summary>
		/// The requests, one for each certificate asked about.
		/// </summary>
		public readonly List<Entry> Requests;

		public OcspRequestMessage(OcspCertId certificate, OcspRequestExtension[] extensions)
		{
			this.Requests = new List<Entry> { new Entry(certificate) };
			this.extensions = extensions;
		}

		void IAsn1Value.WriteTo(DerWriter writer)
		{
			Asn1EncodableVector requests = new Asn1EncodableVector();
			foreach (Entry entry in Requests)
				requests.Add(new Request(entry.CertificateId.ToAsn1(), null));
			X509Extensions requestExtensions = null;
			if (extensions.Length > 0)
			{
				Dictionary<DerObjectIdentifier, X509Extension> table = new Dictionary<DerObjectIdentifier, X509Extension>();
				foreach (OcspRequestExtension extension in extensions)
					extension.AddTo(table);
				requestExtensions = new X509Extensions(table);
			}
			writer.WriteEncoded(new OcspRequest(new TbsRequest(null, new DerSequence(requests), requestExtensions), null).GetEncoded(Asn1Encodable.Der));
		}

		void IAsn1Value.OnElementStart(Asn1Tag tag, bool constructed, int length)
		{
			throw new NotSupportedException();
		}

		IAsn1Value IAsn1Value.GetChild(Asn1Tag tag, bool constructed, int index)
		{
			throw new NotSupportedException();
		}

		void IAsn1Value.OnContent(byte[] data, int offset, int count)
		{
			throw new NotSupportedException();
		}

		void IAsn1Value.OnElementEnd()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The request for one certificate.
		/// </summary>
		internal class Entry
		{
			public readonly OcspCertId CertificateId;

			public Entry(OcspCertId certificate)
			{
				CertificateId = certificate;
			}
		}
	}
}
