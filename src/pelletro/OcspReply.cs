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
	internal enum OcspReplyStatus
	{
		/// <summary>Successful.</summary>
		Successful = 0,
		/// <summary>Malformed request.</summary>
		MalformedRequest = 1,
		/// <summary>Internal error.</summary>
		InternalError = 2,
		/// <summary>Try later.</summary>
		TryLater = 3,
		/// <summary>A status code no reply should carry.</summary>
		NotUsed = 4,
		/// <summary>Signature required.</summary>
		SignatureRequired = 5,
		/// <summary>Unauthorized.</summary>
		Unauthorized = 6,
	}

	/// <summary>
	/// An OCSP reply. DerDecoder reads it: the elements of its SEQUENCE are gathered whole, and the
	/// reply is parsed (BouncyCastle) when the SEQUENCE ends.
	/// </summary>
	internal class OcspReply : IAsn1Value
	{
		private readonly List<Asn1RawElement> elements = new List<Asn1RawElement>();
		private byte[] encoded;

		/// <summary>
		/// The reply status.
		/// </summary>
		public OcspReplyStatus Status { get; private set; }

		/// <summary>
		/// The signed reply; null when the status is not successful.
		/// </summary>
		public OcspBasicResponse BasicResponse { get; private set; }

		/// <summary>
		/// The data of the signed reply; null when there is none.
		/// </summary>
		public OcspResponseData ResponseData
		{
			get { return BasicResponse == null ? null : BasicResponse.ResponseData; }
		}

		void IAsn1Value.OnElementStart(Asn1Tag tag, bool constructed, int length)
		{
			DerDecoder.CheckTag(Asn1Tag.Sequence, tag, constructed);
		}

		IAsn1Value IAsn1Value.GetChild(Asn1Tag tag, bool constructed, int index)
		{
			Asn1RawElement element = new Asn1RawElement();
			elements.Add(element);
			return element;
		}

		void IAsn1Value.OnContent(byte[] data, int offset, int count)
		{
		}

		void IAsn1Value.OnElementEnd()
		{
			MemoryStream content = new MemoryStream();
			foreach (Asn1RawElement element in elements)
				content.Write(element.Encoded, 0, element.Encoded.Length);
			DerWriter writer = new DerWriter();
			writer.WriteElement(Asn1Tag.Sequence, true, content.ToArray());
			encoded = writer.ToArray();
			try
			{
				OcspResp response = new OcspResp(encoded);
				Status = (OcspReplyStatus)response.Status;
				BasicOcspResp basic = response.GetResponseObject() as BasicOcspResp;
				if (basic != null)
					BasicResponse = new OcspBasicResponse(basic);
			}
			catch (Exception ex) when (!(ex is CryptographicException))
			{
				throw new CryptographicException("Invalid OCSP response: " + ex.Message, ex);
			}
		}

		void IAsn1Value.WriteTo(DerWriter writer)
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
		public readonly OcspResponseData ResponseData;

		/// <summary>
		/// The signature algorithm.
		/// </summary>
		public readonly AlgorithmIdentifier SignatureAlgorithm;

		/// <summary>
		/// The certificates sent with the reply.
		/// </summary>
		public readonly List<Certificate> Certificates = new List<Certificate>();

		internal OcspBasicResponse(BasicOcspResp response)
		{
			this.response = response;
			BasicOcspResponse asn1 = BasicOcspResponse.GetInstance(Asn1Object.FromByteArray(response.GetEncoded()));
			ResponseData = new OcspResponseData(asn1.TbsResponseData);
			Asn1Encodable parameters = asn1.SignatureAlgorithm.Parameters;
			SignatureAlgorithm = new AlgorithmIdentifier(new ObjectIdentifier(asn1.SignatureAlgorithm.Algorithm.Id), parameters == null ? null : parameters.GetDerEncoded());
			foreach (X509Certificate certificate in response.GetCerts())
				Certificates.Add(new Certificate(certificate.GetEncoded()));
		}

		/// <summary>
		/// True when the certificate's key verifies the reply's signature.
		/// </summary>
		public bool VerifySignature(Certificate certificate)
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
		public readonly List<OcspSingleResponse> Responses = new List<OcspSingleResponse>();

		/// <summary>
		/// The reply extensions, found by OID.
		/// </summary>
		public readonly CertificateExtensionCollection Extensions;

		internal OcspResponseData(ResponseData data)
		{
			foreach (Asn1Encodable response in data.Responses)
				Responses.Add(new OcspSingleResponse(SingleResponse.GetInstance(response)));
			List<CertificateExtension> extensions = new List<CertificateExtension>();
			if (data.ResponseExtensions != null)
			{
				foreach (DerObjectIdentifier oid in data.ResponseExtensions.ExtensionOids)
				{
					Org.BouncyCastle.Asn1.X509.X509Extension extension = data.ResponseExtensions.GetExtension(oid);
					extensions.Add(new CertificateExtension(oid.Id, extension.IsCritical, extension.Value.GetOctets()));
				}
			}
			Extensions = new CertificateExtensionCollection(extensions);
		}
	}
}
