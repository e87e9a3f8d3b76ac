/*
 * Holds an X.509 SubjectPublicKeyInfo, meaning an AlgorithmIdentifier plus a bit string of key
 * bytes, and converts it to and from RSA, DSA and elliptic-curve parameters, DER and PEM.
 * Constructors fill both fields directly. Load parses DER or PEM into a temporary instance and
 * copies its fields into this one. The IAsn1Value members let DerDecoder fill the two fields while
 * parsing and let DerWriter emit them as a SEQUENCE. Accessors call CheckMembers first, so an
 * instance built with the parameterless constructor and never loaded throws from them.
 */
using System;

namespace Rebex.Security.Cryptography.Pkcs
{
	public class PublicKeyInfo : PkcsBase, pelletro.IAsn1Value
	{
		#region private members

		/// <summary>
		/// Algorithm identifier; it is null after the parameterless constructor until Load or
		/// decoding sets it.
		/// </summary>
		[NonSerialized]
		AlgorithmIdentifier algorithm;
		/// <summary>
		/// Copy handed out by KeyAlgorithm so callers never receive the live identifier; Load
		/// resets it to null so the next read re-duplicates the new algorithm.
		/// </summary>
		[NonSerialized]
		AlgorithmIdentifier algorithmCached;
		[NonSerialized]
		pelletro.Asn1BitString publicKey;
		/// <summary>
		/// Set by Freeze; once true, Load refuses to replace the key.
		/// </summary>
		[NonSerialized]
		bool frozen;

		#endregion

		#region public interface

		public PublicKeyInfo()
		{
			publicKey = new pelletro.Asn1BitString();
		}

		/// <summary>
		/// Wraps a PKCS#1 RSA public key: the algorithm is rsaEncryption with a DER NULL as
		/// parameters, and the bit string holds the DER encoding of the RSA structure. Load also
		/// uses this constructor for PKCS#1 input.
		/// </summary>
		PublicKeyInfo(pelletro.RsaPublicKeyStructure rsaPublicKey)
		{
			publicKey = new pelletro.Asn1BitString();
			algorithm = new AlgorithmIdentifier(new ObjectIdentifier(OID.rsaEncryption), new pelletro.Asn1NullValue().Encode());
			publicKey = new pelletro.Asn1BitString(pelletro.DerWriter.Encode(rsaPublicKey), 0);
		}

		public PublicKeyInfo(System.Security.Cryptography.RSAParameters parameters)
			: this(new pelletro.RsaPublicKeyStructure(parameters))
		{
		}

		public PublicKeyInfo(System.Security.Cryptography.DSAParameters parameters)
		{
			publicKey = new pelletro.Asn1BitString();
			// P, Q and G go into the algorithm parameters under the dsaWithSHA1 OID, while Y alone
			// is DER-encoded as an INTEGER into the key bit string; GetDSAParameters reverses this
			// split.
			pelletro.Asn1Integer p = new pelletro.Asn1Integer(parameters.P, false);
			pelletro.Asn1Integer q = new pelletro.Asn1Integer(parameters.Q, false);
			pelletro.Asn1Integer g = new pelletro.Asn1Integer(parameters.G, false);
			pelletro.Asn1Integer y = new pelletro.Asn1Integer(parameters.Y, false);

			pelletro.bfzzk dsaParams = new pelletro.bfzzk(p, q, g);
			
			algorithm = new AlgorithmIdentifier(new ObjectIdentifier(OID.dsaWithSHA1), pelletro.DerWriter.Encode(dsaParams));
			publicKey = new pelletro.Asn1BitString(pelletro.DerWriter.Encode(y), 0);		
		}

		internal PublicKeyInfo(pelletro.fjddw parameters)
		{
			publicKey = new pelletro.Asn1BitString();
			// The curve OID is looked up from parameters.kkhsi; an unrecognized value makes the
			// lookup return null, and construction fails before any field is set.
			string curveName = pelletro.AlgorithmNames.GetCurveOid(parameters.kkhsi);
			if (curveName == null)
				throw new System.Security.Cryptography.CryptographicException("Unknown Elliptic Curve");

			byte[] publicKeyQ = pelletro.qwqca.oknzw(parameters, curveName);

			algorithm = AlgorithmIdentifier.ForPublicKey((ObjectIdentifier)OID.ECPublicKey, (ObjectIdentifier)curveName);
			publicKey = new pelletro.Asn1BitString(publicKeyQ, 0);
		}

		internal PublicKeyInfo(AlgorithmIdentifier algorithm, byte[] publicKey)
		{
			this.publicKey = new pelletro.Asn1BitString();
			this.algorithm = algorithm;
			this.publicKey = new pelletro.Asn1BitString(publicKey, 0);
		}

		internal PublicKeyInfo(AlgorithmIdentifier algorithm, pelletro.Asn1BitString publicKey)
		{
			this.publicKey = new pelletro.Asn1BitString();
			this.algorithm = algorithm;
			this.publicKey = publicKey;
		}

		/// <summary>
		/// Guards every accessor and WriteTo, because the parameterless constructor leaves
		/// algorithm null.
		/// </summary>
		void CheckMembers()
		{
			if (algorithm == null || publicKey == null)
				throw new System.Security.Cryptography.CryptographicException(pelletro.iafts.dgnjx(105768 ^ 0x1A1DA));
		}

		/// <summary>
		/// Gets key algorithm.
		/// </summary>

		public AlgorithmIdentifier KeyAlgorithm
		{
			get
			{
				if (algorithm != null)
				{
					// Duplicates lazily on first access and then returns the same copy until Load
					// clears the cache.
					if (algorithmCached == null)
						algorithmCached = algorithm.Duplicate();

					return algorithmCached;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the public key as an array of bytes.
		/// </summary>

		public byte[] ToBytes()
		{
			CheckMembers();
			// Returns a clone so callers cannot modify the stored key bytes.
			return (byte[])publicKey.wttkf.Clone();
		}

		[Obsolete("The GetPublicKey method has been deprecated. Please use ToBytes() method instead.", false)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[pelletro.fjudq(false)]
		public byte[] GetPublicKey()
		{
			return this.ToBytes(); 
		}
		/// <summary>
		/// Encodes the object for transport.
		/// </summary>

		public byte[] Encode()
		{
			return pelletro.DerWriter.Encode(this);
		}

		/// <summary>
		/// Gets DSA parameters.
		/// </summary>

		public System.Security.Cryptography.DSAParameters GetDSAParameters()
		{
			System.Security.Cryptography.DSAParameters parameters;
			CheckMembers();
			// Only the dsaWithSHA1 OID is accepted here, matching the OID the DSA constructor
			// writes.
			if (algorithm.Oid.Value != OID.dsaWithSHA1)
			{
				throw new System.Security.Cryptography.CryptographicException("Public key is not of DSA type.");
			}

			parameters = algorithm.GetDsaParameters();

			// The bit string content is a DER INTEGER holding Y; P, Q and G come from the
			// algorithm parameters.
			pelletro.Asn1Integer publicKeyDer = new pelletro.Asn1Integer();
			pelletro.DerDecoder.Decode(publicKeyDer, publicKey.wttkf);
			parameters.Y = publicKeyDer.Value;

			parameters = Rebex.Security.Cryptography.DSAManaged.PadToPrimeLength(parameters);
			return parameters;
		}

		/// <summary>
		/// Gets RSA parameters.
		/// </summary>

		public System.Security.Cryptography.RSAParameters GetRSAParameters()		
		{
			CheckMembers();
			if (algorithm.Oid.Value != OID.rsaEncryption)
			{
				throw new System.Security.Cryptography.CryptographicException("Public key is not of RSA type.");
			}

			// The bit string content is decoded as a PKCS#1 structure, which is the same layout
			// the RSA constructor encodes.
			pelletro.RsaPublicKeyStructure parameters = new pelletro.RsaPublicKeyStructure();
			pelletro.DerDecoder.Decode(parameters, publicKey.wttkf);
			return parameters.GetParameters();
		}

		internal pelletro.fjddw GetEllipticCurveParameters()
		{
			byte[] key;
			pelletro.fjddw result;

			CheckMembers();

			switch (algorithm.GetAsymmetricKeyAlgorithmId())
			{
				case AsymmetricKeyAlgorithmId.ECDsa:
				case AsymmetricKeyAlgorithmId.ECDH:					
					// This OID is rejected even when the algorithm id is ECDsa or ECDH.
					if (algorithm.Oid.Value == OID.dHSinglePassStdDHsha256kdfScheme)
						throw new System.Security.Cryptography.CryptographicException("Unsupported scheme OID: ");

					key = publicKey.wttkf;
					result = pelletro.qwqca.vrdfw(key);
					// The parsed point is combined with the curve OID taken from the algorithm
					// parameters, so the result carries both the point and its curve.
					result.kkhsi = pelletro.AlgorithmNames.GetCurveOidFromParameters(algorithm);
					return result;
					
				default:
					throw new System.Security.Cryptography.CryptographicException("Invalid key algorithm.");
			}
		}

		/// <summary>
		/// Gets key size.
		/// </summary>
		public int GetKeySize()
		{
			byte[] key;
			System.Security.Cryptography.RSAParameters rsaParam;
			System.Security.Cryptography.DSAParameters dsaParam;
			string curveName;

			CheckMembers();

			// The size is the bit length of the RSA modulus; for example, a 256-byte modulus whose
			// top bit is set gives 2048.
			if (algorithm.Oid.Value == OID.rsaEncryption)
			{
				rsaParam = GetRSAParameters();
				key = rsaParam.Modulus;
				return pelletro.BigInteger.FromUnsignedBytes(key).GetBitLength();
			}

			if (algorithm.Oid.Value == OID.dsaWithSHA1)
			{
				dsaParam = GetDSAParameters();
				key = dsaParam.P;
				return pelletro.BigInteger.FromUnsignedBytes(key).GetBitLength();
			}

			//ECC key
			curveName = pelletro.AlgorithmNames.GetKnownCurveOid(algorithm);
			if (curveName == null)
				throw new System.Security.Cryptography.CryptographicException("Unknown Elliptic Curve");

			return pelletro.AlgorithmNames.GetCurveSize(curveName);
		}

		/// <summary>
		/// Gets key algorithm.
		/// </summary>
		public Rebex.Security.Certificates.KeyAlgorithm GetKeyAlgorithm()
		{
			CheckMembers();
			return algorithm.GetKeyAlgorithm();
		}

		internal string GetKeyAlgorithmName()
		{
			CheckMembers();

			AsymmetricKeyAlgorithmId algo = algorithm.GetAsymmetricKeyAlgorithmId();
			int keySize;

			switch (algo)
			{
				case AsymmetricKeyAlgorithmId.RSA:
					// Key sizes are computed the same way as in GetKeySize, but an unknown
					// elliptic curve yields the name "unknown" instead of throwing.
					byte[] mod = GetRSAParameters().Modulus;
					keySize = pelletro.BigInteger.FromUnsignedBytes(mod).GetBitLength();
					return pelletro.AlgorithmNames.BuildKeyAlgorithmName(algo, null, keySize, true);

				case AsymmetricKeyAlgorithmId.DSA:
					byte[] p = GetDSAParameters().P;
					int p_len = pelletro.BigInteger.FromUnsignedBytes(p).GetBitLength();
					return pelletro.AlgorithmNames.BuildKeyAlgorithmName(algo, null, p_len, true);

				case AsymmetricKeyAlgorithmId.ECDsa:
				case AsymmetricKeyAlgorithmId.ECDH:
					string curveName = pelletro.AlgorithmNames.GetKnownCurveOid(algorithm);
					if (curveName == null)
						curveName = "unknown";

					return pelletro.AlgorithmNames.BuildKeyAlgorithmName(algo, curveName, 0, true);

				case AsymmetricKeyAlgorithmId.EdDsa:
					// EdDsa returns the enum name directly, with no size or curve.
					return Rebex.Security.Certificates.KeyAlgorithm.EdDsa.ToString();

				default:
					throw new System.Security.Cryptography.CryptographicException();
			}
		}

		#endregion

		#region ICerbyEncodable Members
		/// <summary>
		/// The outer element must be a SEQUENCE; CheckTag validates the tag before any child is
		/// read.
		/// </summary>
		void pelletro.IAsn1Value.OnElementStart(pelletro.Asn1Tag iaccp, bool explicitly, int tag)
		{
			pelletro.DerDecoder.CheckTag(pelletro.Asn1Tag.Sequence, iaccp, explicitly);
		}
		pelletro.IAsn1Value pelletro.IAsn1Value.GetChild(pelletro.Asn1Tag iaccp, bool explicitly, int tag)
		{
			// Tag values 0 and 1 map to the algorithm and the bit string, in the same order
			// WriteTo writes them; any other value returns null.
			switch (tag)
			{
				case 0:
					// Fresh objects are created, so decoding replaces any previous field values
					// rather than merging into them.
					algorithm = new AlgorithmIdentifier();
					return algorithm;
				case 1:
					publicKey = new pelletro.Asn1BitString();
					return publicKey;

				default:
					return null;
			}
		}

		void pelletro.IAsn1Value.OnContent(byte[] buffer, int offset, int length)
		{
			//nothing to do
		}
		/// <summary>
		/// Runs once the SEQUENCE ends, so a decoded instance always has both fields.
		/// </summary>
		void pelletro.IAsn1Value.OnElementEnd()
		{
			if (algorithm == null)
				throw new System.Security.Cryptography.CryptographicException("AlgorithmIdentifier not set");

			if (publicKey == null)
				throw new System.Security.Cryptography.CryptographicException("PublicKey not set");
		}
		void pelletro.IAsn1Value.WriteTo(pelletro.DerWriter instance)
		{
			CheckMembers();

			instance.WriteSequence(new pelletro.IAsn1Value[] { algorithm, publicKey });
		}
		#endregion

		#region IPemEncodedObject Members

		/// <summary>
		/// Saves the PublicKeyInfo in PEM format.
		/// </summary>
		/// <param name="output"><see cref="System.IO.Stream"/> where the PublicKeyInfo is to be saved.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="output"/> is a null reference.</exception>
		public void Save(System.IO.Stream output)
		{
			if (output == null)
				throw new System.ArgumentNullException("output");

			// The DER encoding comes from WriteTo, so CheckMembers applies and an empty instance
			// throws before anything is written.
			byte[] data = pelletro.DerWriter.Encode(this);

			System.Text.StringBuilder pemEncoded = new System.Text.StringBuilder();
			pelletro.StringBuilderHelper.AppendOrDefault(pemEncoded, "-----BEGIN PUBLIC KEY-----\r\n", "-----BEGIN PUBLIC KEY-----\r\n");

			int line = 0;
			while (line < data.Length)
			{
				// Each 48-byte chunk encodes to exactly 64 Base64 characters, and only the final
				// chunk can be shorter. For example, 100 bytes give chunks at offsets 0, 48 and
				// 96, and the last 4 bytes produce 8 padded characters.
				string offset = System.Convert.ToBase64String(data, line, System.Math.Min(48, data.Length - line));
				pelletro.StringBuilderHelper.AppendOrDefault(pemEncoded, offset, offset);
				line += 48;
			}

			pelletro.StringBuilderHelper.AppendOrDefault(pemEncoded, "\r\n-----END PUBLIC KEY-----\r\n", "\r\n-----END PUBLIC KEY-----\r\n");

			data = EncodingTools.ASCII.GetBytes(pemEncoded.ToString());

			output.Write(data, 0, data.Length);
		}

		/// <summary>
		/// Saves the PublicKeyInfo in PEM format.
		/// </summary>
		/// <param name="fileName">Path to the file where the PublicKeyInfo is to be saved.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="fileName"/> is a null reference.</exception>
		public void Save(string fileName)
		{
			if (fileName == null)
				throw new System.ArgumentNullException("fileName");

			// The stream is disposed in finally, so the file is closed even when encoding throws.
			System.IO.Stream output = pelletro.gwytt.CreateFile(fileName);
			try
			{
				Save(output);
			}
			finally
			{
				if (output != null)
					output.Dispose();
			}
		}

		/// <summary>
		/// Loads the PublicKeyInfo from a PEM format.
		/// </summary>
		/// <param name="input"><see cref="System.IO.Stream"/> from where the PublicKeyInfo is to be loaded.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="input"/> is a null reference.</exception>
		public void Load(System.IO.Stream input)
		{
			if (input == null)
				throw new System.ArgumentNullException("input");

			// A frozen instance cannot be reloaded; the check runs before the stream is read.
			if (frozen)
				throw new System.Security.Cryptography.CryptographicException(pelletro.iafts.dgnjx(105814 ^ 0x1A1EA));

			// The buffer holds 64 * 511 = 32704 bytes and is filled by repeated Read calls. The
			// caller's stream is closed here, so it cannot be used after Load.
			byte[] derEncoded = new byte[64 * 511];
			int buffLength = 0;
			int read;
			// Reading stops when the stream returns 0 or when the buffer is full.
			while (buffLength < derEncoded.Length && (read = input.Read(derEncoded, buffLength, derEncoded.Length - buffLength)) > 0)
				buffLength += read;
			input.Close();

			//it wouldn't fit --> it's not a key
			if (buffLength >= 64 * 511) //0x7FFF
				throw new System.Security.Cryptography.CryptographicException(pelletro.iafts.dgnjx(106166 ^ 0x1A2CA));

			if (buffLength == 0)
				throw new System.Security.Cryptography.CryptographicException(pelletro.iafts.dgnjx(105874 ^ 0x1A1F2));

			PrivateKeyInfo.KeyDataFormat keyFormat;
			string thumb;
			Rebex.Security.Certificates.KeyAlgorithm keyType;
			PublicKeyInfo loadedObj;

			// A first byte other than 0x30 sends the data to PEM decoding, which also reports the
			// format, key type and thumbprint. Raw DER must instead pass format detection.
			if (derEncoded[0] != 0x30)
			{
				// not a DER SEQUENCE
				// try to decode PEM
				derEncoded = PrivateKeyInfo.DecodePemKey(derEncoded, buffLength, out keyFormat, out keyType, out thumb);
				buffLength = derEncoded.Length;
			}
			else
			{
				if (!pelletro.KeyDataFormatDetector.TryDetectFormat(derEncoded, buffLength, out keyFormat, out keyType, out thumb))
					throw new System.Security.Cryptography.CryptographicException(pelletro.iafts.dgnjx(110912 ^ 0x1AF88));
			}


			// Only two formats are accepted: a SubjectPublicKeyInfo, decoded as-is, or a PKCS#1
			// public key whose detected type is RSA, which is wrapped by the private constructor.
			switch (keyFormat)
			{
				case PrivateKeyInfo.KeyDataFormat.SubjectPublicKeyInfo:
					loadedObj = new PublicKeyInfo();
					pelletro.DerDecoder.DecodeRange(loadedObj, derEncoded, 0, buffLength);
					break;

				case PrivateKeyInfo.KeyDataFormat.Pkcs1RsaPublicKey:
					switch (keyType)
					{
						case Rebex.Security.Certificates.KeyAlgorithm.RSA:
							pelletro.RsaPublicKeyStructure rsaPublicKey = new pelletro.RsaPublicKeyStructure();
							pelletro.DerDecoder.DecodeRange(rsaPublicKey, derEncoded, 0, buffLength);
							loadedObj = new PublicKeyInfo(rsaPublicKey);
							break;

						default:
							throw new System.Security.Cryptography.CryptographicException(pelletro.iafts.dgnjx(106226 ^ 0x1A302));
					}
					break;

				default:
					throw new System.Security.Cryptography.CryptographicException(pelletro.iafts.dgnjx(105874 ^ 0x1A1F2));
			}

			// fix the object (required for subsequent re-save)
			if (loadedObj.algorithm.Oid.Value == OID.rsaEncryption)
				algorithm = new AlgorithmIdentifier(new ObjectIdentifier(OID.rsaEncryption), new pelletro.Asn1NullValue().Encode());
			else
				algorithm = loadedObj.algorithm;

	        algorithmCached = null;

			publicKey = loadedObj.publicKey;
		}

		/// <summary>
		/// Loads the PublicKeyInfo from a PEM file.
		/// </summary>
		/// <param name="fileName">PEM file from which to load the PublicKeyInfo.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="fileName"/> is a null reference.</exception>
		public void Load(string fileName)
		{
			if (fileName == null)
				throw new System.ArgumentNullException("fileName");

			// The stream is disposed in finally. Load(Stream) also closes it, so it is released on
			// both success and failure.
			System.IO.Stream input = pelletro.gwytt.OpenRead(fileName);
			try
			{
				Load(input);
			}
			finally
			{
				if (input != null)
					input.Dispose();
			}
		}

		/// <summary>
		/// One-way: nothing shown resets frozen, so after this call Load throws on every later use.
		/// </summary>
		internal void Freeze()
		{
			frozen = true;
		}

		#endregion

	}
}
