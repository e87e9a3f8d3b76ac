namespace pelletro
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Security.Cryptography;
	using Org.BouncyCastle.Asn1;
	using Org.BouncyCastle.Asn1.Ocsp;
	using Org.BouncyCastle.Ocsp;
	using Org.BouncyCastle.X509;
	using Rebex.Security.Certificates;
	using Rebex.Security.Cryptography;
	using Rebex.Security.Cryptography.Pkcs;

	/// <summary>
	/// The status of an OCSP reply (OCSPResponseStatus).
	/// </summary>
	internal enum issbq
	{
		/// <summary>Successful.</summary>
		gqwlb = 0,
		/// <summary>Malformed request.</summary>
		dnwla = 1,
		/// <summary>Internal error.</summary>
		gclaf = 2,
		/// <summary>Try later.</summary>
		knihm = 3,
		/// <summary>A status code no reply should carry.</summary>
		ltfkv = 4,
		/// <summary>Signature required.</summary>
		ujhel = 5,
		/// <summary>Unauthorized.</summary>
		fhwvp = 6,
	}

	/// <summary>
	/// An OCSP reply. mcuqp reads it: the elements of its SEQUENCE are gathered whole, and the
	/// reply is parsed (BouncyCastle) when the SEQUENCE ends.
	/// </summary>
	internal class xlfht : hstaz
	{
		private readonly List<pzkdo> elements = new List<pzkdo>();
		private byte[] encoded;

		/// <summary>
		/// The reply status.
		/// </summary>
		public issbq xbyzk { get; private set; }

		/// <summary>
		/// The signed reply; null when the status is not successful.
		/// </summary>
		public OcspBasicResponse sclck { get; private set; }

		/// <summary>
		/// The data of the signed reply; null when there is none.
		/// </summary>
		public OcspResponseData vmuau
		{
			get { return sclck == null ? null : sclck.nmptb; }
		}

		void hstaz.bxtxk(zsayt tag, bool constructed, int length)
		{
			mcuqp.vcwsj(zsayt.yckxh, tag, constructed);
		}

		hstaz hstaz.eymtp(zsayt tag, bool constructed, int index)
		{
			pzkdo element = new pzkdo();
			elements.Add(element);
			return element;
		}

		void hstaz.opjoi(byte[] data, int offset, int count)
		{
		}

		void hstaz.yoyxo()
		{
			MemoryStream content = new MemoryStream();
			foreach (pzkdo element in elements)
				content.Write(element.rifap, 0, element.rifap.Length);
			jwxzq writer = new jwxzq();
			writer.WriteElement(zsayt.yckxh, true, content.ToArray());
			encoded = writer.ToArray();
			try
			{
				OcspResp response = new OcspResp(encoded);
				xbyzk = (issbq)response.Status;
				BasicOcspResp basic = response.GetResponseObject() as BasicOcspResp;
				if (basic != null)
					sclck = new OcspBasicResponse(basic);
			}
			catch (Exception ex) when (!(ex is CryptographicException))
			{
				throw new CryptographicException("Invalid OCSP response: " + ex.Message, ex);
			}
		}

		void hstaz.qpxke(jwxzq writer)
		{
			writer.WriteEncoded(encoded);
		}
	}

	/// <summary>
	/// The signed part of an OCSP reply (BasicOCSPResponse).
	/// </summary>
	internal class OcspBasicResponse
	{
		private readonly BasicOcspResp response;

		/// <summary>
		/// The reply data.
		/// </summary>
		public readonly OcspResponseData nmptb;

		/// <summary>
		/// The signature algorithm.
		/// </summary>
		public readonly AlgorithmIdentifier sgnmb;

		/// <summary>
		/// The certificates sent with the reply.
		/// </summary>
		public readonly List<Certificate> awpqf = new List<Certificate>();

		internal OcspBasicResponse(BasicOcspResp response)
		{
			this.response = response;
			BasicOcspResponse asn1 = BasicOcspResponse.GetInstance(Asn1Object.FromByteArray(response.GetEncoded()));
			nmptb = new OcspResponseData(asn1.TbsResponseData);
			Asn1Encodable parameters = asn1.SignatureAlgorithm.Parameters;
			sgnmb = new AlgorithmIdentifier(new ObjectIdentifier(asn1.SignatureAlgorithm.Algorithm.Id), parameters == null ? null : parameters.GetDerEncoded());
			foreach (X509Certificate certificate in response.GetCerts())
				awpqf.Add(new Certificate(certificate.GetEncoded()));
		}

		/// <summary>
		/// True when the certificate's key verifies the reply's signature.
		/// </summary>
		public bool fxcns(Certificate certificate)
		{
			try
			{
				return response.Verify(certificate.GetBouncyCastleKey());
			}
			catch (OcspException)
			{
				return false;
			}
		}
	}

	/// <summary>
	/// The data of an OCSP reply: the answers and the reply extensions.
	/// </summary>
	internal class OcspResponseData
	{
		/// <summary>
		/// The answers, one for each certificate.
		/// </summary>
		public readonly List<pbasm> syesc = new List<pbasm>();

		/// <summary>
		/// The reply extensions, found by OID.
		/// </summary>
		public readonly CertificateExtensionCollection emdny;

		internal OcspResponseData(ResponseData data)
		{
			foreach (Asn1Encodable response in data.Responses)
				syesc.Add(new pbasm(SingleResponse.GetInstance(response)));
			List<CertificateExtension> extensions = new List<CertificateExtension>();
			if (data.ResponseExtensions != null)
			{
				foreach (DerObjectIdentifier oid in data.ResponseExtensions.ExtensionOids)
				{
					Org.BouncyCastle.Asn1.X509.X509Extension extension = data.ResponseExtensions.GetExtension(oid);
					extensions.Add(new CertificateExtension(oid.Id, extension.IsCritical, extension.Value.GetOctets()));
				}
			}
			emdny = new CertificateExtensionCollection(extensions);
		}
	}
}
