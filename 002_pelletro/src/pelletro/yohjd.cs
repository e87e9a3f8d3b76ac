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
	internal class wufqv
	{
		private readonly DerObjectIdentifier oid;
		private readonly byte[] value;

		private wufqv(DerObjectIdentifier oid, byte[] value)
		{
			this.oid = oid;
			this.value = value;
		}

		/// <summary>
		/// The nonce extension carrying the given bytes.
		/// </summary>
		public static wufqv xwwny(byte[] nonce)
		{
			return new wufqv(OcspObjectIdentifiers.PkixOcspNonce, new DerOctetString(nonce).GetEncoded());
		}

		internal void AddTo(IDictionary<DerObjectIdentifier, X509Extension> extensions)
		{
			extensions.Add(oid, new X509Extension(false, new DerOctetString(value)));
		}
	}

	/// <summary>
	/// An OCSP request for one certificate; it is only written (jwxzq), never read.
	/// </summary>
	internal class yohjd : hstaz
	{
		private readonly wufqv[] extensions;

		/// <summary>
		/// The requests, one for each certificate asked about.
		/// </summary>
		public readonly List<Entry> eoggu;

		public yohjd(igfon certificate, wufqv[] extensions)
		{
			this.eoggu = new List<Entry> { new Entry(certificate) };
			this.extensions = extensions;
		}

		void hstaz.qpxke(jwxzq writer)
		{
			Asn1EncodableVector requests = new Asn1EncodableVector();
			foreach (Entry entry in eoggu)
				requests.Add(new Request(entry.nivmc.ToAsn1(), null));
			X509Extensions requestExtensions = null;
			if (extensions.Length > 0)
			{
				Dictionary<DerObjectIdentifier, X509Extension> table = new Dictionary<DerObjectIdentifier, X509Extension>();
				foreach (wufqv extension in extensions)
					extension.AddTo(table);
				requestExtensions = new X509Extensions(table);
			}
			writer.WriteEncoded(new OcspRequest(new TbsRequest(null, new DerSequence(requests), requestExtensions), null).GetEncoded(Asn1Encodable.Der));
		}

		void hstaz.bxtxk(zsayt tag, bool constructed, int length)
		{
			throw new NotSupportedException();
		}

		hstaz hstaz.eymtp(zsayt tag, bool constructed, int index)
		{
			throw new NotSupportedException();
		}

		void hstaz.opjoi(byte[] data, int offset, int count)
		{
			throw new NotSupportedException();
		}

		void hstaz.yoyxo()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The request for one certificate.
		/// </summary>
		internal class Entry
		{
			public readonly igfon nivmc;

			public Entry(igfon certificate)
			{
				nivmc = certificate;
			}
		}
	}
}
