/*
 * Models one ASN.1 AlgorithmIdentifier value, an object identifier plus optional raw parameter
 * bytes, and converts between it and the library's algorithm enums. Static For* factories build
 * instances from hash and key choices, attaching an encoded NULL, an encoded curve identifier or
 * no parameters at all, depending on the branch. Get* methods go the other way, looking the
 * identifier string up in lazily built dictionaries held in static fields of pelletro.gzfkk and,
 * for some identifiers, decoding the stored parameter bytes. The explicit pelletro.IAsn1Value
 * members let the DER decoder fill an instance and the DER writer emit it as a SEQUENCE.
 */
using System;
using System.Collections.Generic;
using Rebex;
using Rebex.Security.Cryptography;
using Rebex.Security.Certificates;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Instances are filled either by a constructor or by DER decoding through the IAsn1Value
	/// members below, which replace the identifier and parameterData fields.
	/// </summary>
	public class AlgorithmIdentifier : pelletro.IAsn1Value
	{
		/// <summary>
		/// Set by every constructor and by decoding, so the Get* methods read identifier.Oid.Value
		/// without a null check on identifier itself.
		/// </summary>
		private pelletro.Asn1ObjectIdentifier identifier;
		/// <summary>
		/// Null means no parameters; WriteTo then omits the second SEQUENCE element entirely
		/// instead of writing a NULL.
		/// </summary>
		private pelletro.Asn1RawElement parameterData;
		/// <summary>
		/// Filled lazily by the Parameters getter and then returned unchanged on later calls.
		/// </summary>
		private byte[] cachedParameters;

		/// <summary>
		/// Copy constructor: the identifier object is shared by reference, while the parameter
		/// bytes are cloned into a new raw element so the copy owns its own buffer;
		/// cachedParameters starts empty and is rebuilt on first read.
		/// </summary>
		private AlgorithmIdentifier(AlgorithmIdentifier alg)
		{
			identifier = alg.identifier;
			// With no parameters in the source, the copy also keeps parameterData null and so
			// encodes without parameters.
			if (alg.parameterData != null)
				parameterData = new pelletro.Asn1RawElement((byte[])alg.parameterData.Encoded.Clone());
		}

		/// <summary>
		/// Internal entry point to the private copy constructor.
		/// </summary>
		internal AlgorithmIdentifier Duplicate()
		{
			return new AlgorithmIdentifier(this);
		}

		/// <summary>
		/// Creates empty identifier that can be encoded as ASN.1 structure.
		/// </summary>
		public AlgorithmIdentifier(ObjectIdentifier oid) : this(oid, null)
		{
		}

		/// <summary>
		/// Creates identifier from a byte array that can be encoded as ASN.1 structure.
		/// </summary>
		public AlgorithmIdentifier(ObjectIdentifier oid, byte[] parameters)
		{
			// A null OID is rejected here; the other getters read identifier.Oid.Value and
			// assume an identifier is always set.
			if (oid == null)
				throw new ArgumentNullException("oid");

			// The caller's OID is wrapped here; this.parameterData stays null when parameters is
			// null.
			this.identifier = new pelletro.Asn1ObjectIdentifier(oid);
			if (parameters != null)
			{
				this.parameterData = new pelletro.Asn1RawElement();
				try
				{
					// Decoding the bytes as one DER element checks that they are well formed
					// before they are stored for later encoding.
					pelletro.DerDecoder.Decode(this.parameterData, parameters);
				}
				catch (Exception ex)
				{
					// Any decoding failure is rethrown as ArgumentException, with the original
					// exception kept as the inner exception.
					throw new ArgumentException("Cannot initialize AlgorithmIdentifier - please check the data passed to the constructor.", ex);
				}
			}
		}

		/// <summary>
		/// Leaves parameterData null and an empty identifier, ready to be filled by DerDecoder
		/// through GetChild.
		/// </summary>
		internal AlgorithmIdentifier()
		{
			this.identifier = new pelletro.Asn1ObjectIdentifier();
		}

		/// <summary>
		/// Builds the public key identifier: for the algorithm that GetKeyAlgorithm maps to ECDsa
		/// the encoded curve becomes the parameters; for the two that map to ED25519 and ECDH no
		/// parameters are stored.
		/// </summary>
		internal static AlgorithmIdentifier ForPublicKey(ObjectIdentifier algorithm, ObjectIdentifier curve)
		{
			byte[] parameters;
			string text = algorithm.Value;
			// An algorithm with no value is rejected with the same exception as an unknown one
			// below.
			if (text == null)
			{
				throw new System.Security.Cryptography.CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71846));
			}
			if (text == eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71770))
			{
				parameters = curve.ToArray(true);
			}
			else if (text == eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(45718) || text == eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(68980))
			{
				// For these two algorithms a curve is optional, but if given it must equal the
				// algorithm identifier itself; anything else throws.
				if (curve != null && curve.Value != algorithm.Value)
				{
					throw new System.Security.Cryptography.CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99362));
				}
				parameters = null;
			}
			else
			{
				throw new System.Security.Cryptography.CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71846));
			}
			// Parameters may be null here, which gives an identifier without parameters.
			return new AlgorithmIdentifier(algorithm, parameters);
		}

		/// <summary>
		/// Picks the signature identifier from the public key's family; EdDSA, ECDH and unknown
		/// keys (the -1 value) fall to the default branch and throw, with the key's display name
		/// placed between two fixed message parts.
		/// </summary>
		internal static AlgorithmIdentifier ForSignature(AlgorithmIdentifier publicKeyAlgorithm, SignatureHashAlgorithm? hashAlgorithm)
		{
			AsymmetricKeyAlgorithmId keyAlgorithm = publicKeyAlgorithm.GetAsymmetricKeyAlgorithmId();
			switch (keyAlgorithm)
			{
			case AsymmetricKeyAlgorithmId.RSA:
				return ForRsaSignature(hashAlgorithm);
			case AsymmetricKeyAlgorithmId.DSA:
				return ForDsaSignature(hashAlgorithm);
			case AsymmetricKeyAlgorithmId.ECDsa:
				// For ECDSA the curve is taken from the public key identifier so that the
				// signature hash can default to one that suits the curve.
				return ForEcdsaSignature(pelletro.AlgorithmNames.GetKnownCurveOid(publicKeyAlgorithm), hashAlgorithm);
			default:
				throw new System.Security.Cryptography.CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99400) + pelletro.AlgorithmNames.GetKeyAlgorithmDisplayName(keyAlgorithm) + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(47400));
			}
		}

		/// <summary>
		/// Maps a hash to an RSA signature identifier; every result carries an encoded ASN.1 NULL
		/// as parameters.
		/// </summary>
		internal static AlgorithmIdentifier ForRsaSignature(SignatureHashAlgorithm? hashAlgorithm)
		{
			string text;
			// With no hash given, the same identifier as the SHA256 case is chosen, so null and
			// SHA256 give equal results.
			if (!hashAlgorithm.HasValue)
			{
				text = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71556);
			}
			else
			{
				switch (hashAlgorithm.Value)
				{
				case SignatureHashAlgorithm.MD5:
					text = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71378);
					break;
				case SignatureHashAlgorithm.SHA1:
					text = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71466);
					break;
				case SignatureHashAlgorithm.SHA224:
					text = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71510);
					break;
				case SignatureHashAlgorithm.SHA256:
					text = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71556);
					break;
				case SignatureHashAlgorithm.SHA384:
					text = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71602);
					break;
				case SignatureHashAlgorithm.SHA512:
					text = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71648);
					break;
				default:
					// Hashes not listed, MD4 among them, throw an out-of-range argument error
					// naming the value passed.
					throw pelletro.ArgumentErrors.OutOfRange(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99458), (object)hashAlgorithm, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99506));
				}
			}
			return new AlgorithmIdentifier((ObjectIdentifier)text, new pelletro.Asn1NullValue().Encode());
		}

		/// <summary>
		/// Only a null hash or SHA1 is accepted; the result uses the one-argument constructor and
		/// so has no parameters.
		/// </summary>
		internal static AlgorithmIdentifier ForDsaSignature(SignatureHashAlgorithm? hashAlgorithm)
		{
			if (hashAlgorithm.HasValue && hashAlgorithm.Value != SignatureHashAlgorithm.SHA1)
			{
				throw pelletro.ArgumentErrors.OutOfRange(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99458), (object)hashAlgorithm, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99506));
			}
			return new AlgorithmIdentifier((ObjectIdentifier)eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71732));
		}

		/// <summary>
		/// Works from string names rather than an AlgorithmIdentifier: the ECDSA key name goes on
		/// to ForEcdsaSignature, the name GetKeyAlgorithm maps to ED25519 allows only SHA512 or no
		/// hash and stores no parameters.
		/// </summary>
		internal static AlgorithmIdentifier ForKeyAlgorithmSignature(string keyAlgorithm, string curve, SignatureHashAlgorithm? hashAlgorithm)
		{
			if (keyAlgorithm != null)
			{
				if (keyAlgorithm == eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71770))
				{
					return ForEcdsaSignature(curve, hashAlgorithm);
				}
				if (keyAlgorithm == eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(45718))
				{
					if (hashAlgorithm.HasValue && hashAlgorithm.Value != SignatureHashAlgorithm.SHA512)
					{
						throw pelletro.ArgumentErrors.OutOfRange(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99458), (object)hashAlgorithm, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99506));
					}
					return new AlgorithmIdentifier((ObjectIdentifier)eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(45718), null);
				}
			}
			// Reached for a null key name and for any other name, including RSA and DSA ones,
			// which this method does not handle.
			throw new System.Security.Cryptography.CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99400) + pelletro.AlgorithmNames.FormatAlgorithmName(keyAlgorithm) + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(47400));
		}

		/// <summary>
		/// Maps the hash, or the curve's default hash when none is given, to an ECDSA signature
		/// identifier and stores the encoded curve identifier as parameters.
		/// </summary>
		internal static AlgorithmIdentifier ForEcdsaSignature(string curve, SignatureHashAlgorithm? hashAlgorithm)
		{
			string text;
			// Example: a null hash with a curve for which GetCurveHashAlgorithm returns SHA384
			// selects the SHA384 case below.
			SignatureHashAlgorithm value = hashAlgorithm.HasValue ? hashAlgorithm.Value : pelletro.AlgorithmNames.GetCurveHashAlgorithm(curve);
			switch (value)
			{
			case SignatureHashAlgorithm.SHA1:
				text = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71808);
				break;
			case SignatureHashAlgorithm.SHA224:
				text = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70294);
				break;
			case SignatureHashAlgorithm.SHA256:
				text = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70336);
				break;
			case SignatureHashAlgorithm.SHA384:
				text = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70378);
				break;
			case SignatureHashAlgorithm.SHA512:
				text = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70420);
				break;
			default:
				throw pelletro.ArgumentErrors.OutOfRange(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99458), (object)hashAlgorithm, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99506));
			}
			// The curve string is turned into an encoded object identifier, so a curve value
			// ObjectIdentifier rejects fails here after the hash was accepted.
			byte[] parameters = new ObjectIdentifier(curve).ToArray(true);
			return new AlgorithmIdentifier((ObjectIdentifier)text, parameters);
		}

		/// <summary>
		/// Identifier of the algorithm.
		/// </summary>
		public ObjectIdentifier Oid { get { return identifier.Oid; } }

		/// <summary>
		/// Parameters of the identifier. Depending on the value of <see cref="Oid"/>,
		/// this might be a structure or simple null (no information is present in that case).
		/// </summary>
		public byte[] Parameters
		{
			// Returns an empty array, not null, when there are no parameters, so callers such as
			// GetDsaParameters test Length; after the first call the same array instance is
			// returned each time.
			get
			{
				if (cachedParameters != null)
				{
					return cachedParameters;
				}
				if (parameterData == null)
				{
					cachedParameters = new byte[0];
					return cachedParameters;
				}
				// This is the complete DER encoding of the parameter element, tag and length
				// included, not only its content.
				cachedParameters = parameterData.Encoded;
				return cachedParameters;
			}
		}

		/// <summary>
		/// Maps a hash to a digest identifier with an encoded NULL as parameters; unlike the
		/// signature factories it returns null for hashes it does not list instead of throwing.
		/// </summary>
		internal static AlgorithmIdentifier ForDigest(HashingAlgorithmId hashAlgorithm)
		{
			string text;
			switch (hashAlgorithm)
			{
			case HashingAlgorithmId.MD4:
				text = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70962);
				break;
			case HashingAlgorithmId.MD5:
				text = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70912);
				break;
			case HashingAlgorithmId.SHA1:
				text = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70502);
				break;
			case HashingAlgorithmId.SHA224:
				text = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70558);
				break;
			case HashingAlgorithmId.SHA256:
				text = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70640);
				break;
			case HashingAlgorithmId.SHA384:
				text = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70748);
				break;
			case HashingAlgorithmId.SHA512:
				text = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70830);
				break;
			default:
				return null;
			}
			return new AlgorithmIdentifier((ObjectIdentifier)text, new pelletro.Asn1NullValue().Encode());
		}

		/// <summary>
		/// Derives the hash from a digest or signature identifier; several identifiers map to each
		/// hash, and anything not in the table, or a null identifier value, gives Unsupported.
		/// </summary>
		internal SignatureHashAlgorithm GetSignatureHashAlgorithm()
		{
			string text = identifier.Oid.Value;
			if (text != null)
			{
				// The table is built on first use and kept in a static field, so every instance
				// shares it afterwards.
				if (pelletro.gzfkk.jhtco == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(22);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70962), 0);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99636), 1);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70912), 2);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71378), 3);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70502), 4);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71466), 5);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71732), 6);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71808), 7);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70558), 8);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71510), 9);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70294), 10);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70640), 11);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71556), 12);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70336), 13);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70748), 14);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71602), 15);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70378), 16);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70830), 17);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71648), 18);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70420), 19);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(45718), 20);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99680), 21);
					pelletro.gzfkk.jhtco = dictionary;
				}
				int value;
				// The dictionary turns the identifier string into a small index that the switch
				// below groups by hash.
				if (pelletro.gzfkk.jhtco.TryGetValue(text, out value))
				{
					switch (value)
					{
					case 0:
					case 1:
						return SignatureHashAlgorithm.MD4;
					case 2:
					case 3:
						return SignatureHashAlgorithm.MD5;
					case 4:
					case 5:
					case 6:
					case 7:
						return SignatureHashAlgorithm.SHA1;
					case 8:
					case 9:
					case 10:
						return SignatureHashAlgorithm.SHA224;
					case 11:
					case 12:
					case 13:
						return SignatureHashAlgorithm.SHA256;
					case 14:
					case 15:
					case 16:
						return SignatureHashAlgorithm.SHA384;
					case 17:
					case 18:
					case 19:
					case 20:
						return SignatureHashAlgorithm.SHA512;
					case 21:
					{
						// For the PSS identifier the hash is not in the identifier itself but in
						// its parameters, so they are decoded here.
						pelletro.ogqby pssParameters = ReadPssParameters();
						if (pssParameters != null)
						{
							return pelletro.AlgorithmNames.ToSignatureHashAlgorithm(pssParameters.zoopu().HashAlgorithm);
						}
						// A null result means the parameters were an encoded NULL; SHA1 is then
						// returned.
						return SignatureHashAlgorithm.SHA1;
					}
					}
				}
			}
			return SignatureHashAlgorithm.Unsupported;
		}

		/// <summary>
		/// Groups identifiers into key families: index 0 to 11 are RSA (including its signature,
		/// PSS and encryption identifiers), 12 and 13 DSA, 14 ED25519, 15 ECDH and 16 to 21 ECDsa.
		/// </summary>
		internal KeyAlgorithm GetKeyAlgorithm()
		{
			string text = identifier.Oid.Value;
			if (text != null)
			{
				if (pelletro.gzfkk.kpfvz == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(22);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70962), 0);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99636), 1);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70912), 2);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71378), 3);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71422), 4);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71466), 5);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71510), 6);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71556), 7);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71602), 8);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71648), 9);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99680), 10);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99726), 11);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71694), 12);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71732), 13);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(45718), 14);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(68980), 15);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71770), 16);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71808), 17);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70294), 18);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70336), 19);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70378), 20);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70420), 21);
					pelletro.gzfkk.kpfvz = dictionary;
				}
				int value;
				// Example: the identifier ForRsaSignature uses for SHA256 is entry 7 here, so the
				// result is RSA.
				if (!pelletro.gzfkk.kpfvz.TryGetValue(text, out value))
				{
					return KeyAlgorithm.Unsupported;
				}
				switch (value)
				{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
					return KeyAlgorithm.RSA;
				case 12:
				case 13:
					return KeyAlgorithm.DSA;
				case 14:
					return KeyAlgorithm.ED25519;
				case 15:
					return KeyAlgorithm.ECDH;
				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
				case 21:
					return KeyAlgorithm.ECDsa;
				}
			}
			return KeyAlgorithm.Unsupported;
		}

		/// <summary>
		/// Like GetKeyAlgorithm but with its own 18-entry table; the PSS, OAEP-style and first
		/// ECDSA-signature identifiers of that table are absent here, so they yield -1 rather than
		/// a family.
		/// </summary>
		internal AsymmetricKeyAlgorithmId GetAsymmetricKeyAlgorithmId()
		{
			string text = identifier.Oid.Value;
			if (text != null)
			{
				if (pelletro.gzfkk.vrndk == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71422), 0);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99770), 1);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99636), 2);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71378), 3);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71466), 4);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71510), 5);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71556), 6);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71602), 7);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71648), 8);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71694), 9);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71732), 10);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(45718), 11);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71770), 12);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70294), 13);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70336), 14);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70378), 15);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70420), 16);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(68980), 17);
					pelletro.gzfkk.vrndk = dictionary;
				}
				int value;
				if (!pelletro.gzfkk.vrndk.TryGetValue(text, out value))
				{
					// -1 is cast to the enum to mean unknown; ForSignature relies on it falling to
					// its default branch.
					return (AsymmetricKeyAlgorithmId)(-1);
				}
				switch (value)
				{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
					return AsymmetricKeyAlgorithmId.RSA;
				case 9:
				case 10:
					return AsymmetricKeyAlgorithmId.DSA;
				case 11:
					return AsymmetricKeyAlgorithmId.EdDsa;
				case 12:
				case 13:
				case 14:
				case 15:
				case 16:
					return AsymmetricKeyAlgorithmId.ECDsa;
				case 17:
					return AsymmetricKeyAlgorithmId.ECDH;
				}
			}
			return (AsymmetricKeyAlgorithmId)(-1);
		}

		/// <summary>
		/// Builds signing settings for this identifier: PSS reads its settings from the parameters,
		/// RSA uses PKCS#1 padding, DSA the default padding, and any other family returns null.
		/// </summary>
		internal SignatureParameters GetSignatureParameters(HashingAlgorithmId hashAlgorithm)
		{
			// Only one identifier counts as PSS; it is tested before GetKeyAlgorithm, which would
			// otherwise just report RSA.
			bool isPss = identifier.Oid.Value == eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99680);
			SignaturePaddingScheme paddingScheme;
			if (isPss)
			{
				paddingScheme = SignaturePaddingScheme.Pss;
			}
			else
			{
				switch (GetKeyAlgorithm())
				{
				case KeyAlgorithm.RSA:
					paddingScheme = SignaturePaddingScheme.Pkcs1;
					break;
				case KeyAlgorithm.DSA:
					paddingScheme = SignaturePaddingScheme.Default;
					break;
				default:
					return null;
				}
			}
			if (paddingScheme != SignaturePaddingScheme.Pss)
			{
				return new SignatureParameters
				{
					HashAlgorithm = hashAlgorithm,
					Format = SignatureFormat.Pkcs,
					PaddingScheme = paddingScheme
				};
			}
			// PSS settings come from the parameter bytes; absent or empty parameters give a
			// freshly constructed default, an encoded NULL gives null.
			pelletro.ogqby pssParameters = ReadPssParameters();
			SignatureParameters result;
			if (pssParameters == null)
			{
				// With NULL parameters the defaults of a new ogqby are used, and the caller's hash
				// replaces whatever hash they hold.
				result = new pelletro.ogqby().zoopu();
				result.HashAlgorithm = hashAlgorithm;
			}
			else
			{
				result = pssParameters.zoopu();
				// Explicit PSS parameters must name the same hash the caller asked for; a mismatch
				// throws instead of silently using either one.
				if (result.HashAlgorithm != hashAlgorithm)
				{
					throw new System.Security.Cryptography.CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99814));
				}
			}
			return result;
		}

		/// <summary>
		/// Decodes parameterData into an ogqby; returns an undecoded one when there are no
		/// parameter bytes, and null when the bytes are an ASN.1 NULL.
		/// </summary>
		private pelletro.ogqby ReadPssParameters()
		{
			pelletro.ogqby pssParameters = new pelletro.ogqby();
			byte[] parameters;
			if (parameterData != null && (parameters = parameterData.Encoded) != null && parameters.Length != 0)
			{
				// A leading 5 is the universal DER tag of NULL, which stands for no PSS settings.
				if (parameters[0] == 5)
				{
					return null;
				}
				// Decode failures are not caught here and reach the caller.
				pelletro.DerDecoder.Decode(pssParameters, parameterData.Encoded);
			}
			return pssParameters;
		}

		/// <summary>
		/// Gives encryption settings for the two RSA encryption identifiers and null for everything
		/// else, including a null identifier value.
		/// </summary>
		internal EncryptionParameters GetEncryptionParameters()
		{
			string text = identifier.Oid.Value;
			if (text == null)
			{
				return null;
			}
			if (text == eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99726))
			{
				// Starts from a default object so missing parameters still give a result; present
				// ones are decoded over it.
				pelletro.qbuzk oaepParameters = new pelletro.qbuzk();
				if (parameterData != null)
				{
					pelletro.DerDecoder.Decode(oaepParameters, parameterData.Encoded);
				}
				return oaepParameters.aezdc();
			}
			// This identifier carries no settings of interest, so only the PKCS#1 padding is set.
			if (text == eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71422))
			{
				return new EncryptionParameters
				{
					PaddingScheme = EncryptionPaddingScheme.Pkcs1
				};
			}
			return null;
		}

		/// <summary>
		/// Maps digest and signature identifiers to a hash; when nothing matches it either throws
		/// with the identifier text between two fixed message parts or returns the default enum
		/// value.
		/// </summary>
		internal HashingAlgorithmId GetHashingAlgorithmId(bool throwIfUnsupported)
		{
			string item = identifier.Oid.Value;
			if (item != null)
			{
				// Shared static table, built once; unlike the one in GetHashAlgorithmName it also
				// lists the identifier mapped to SHA512 at index 21.
				if (pelletro.gzfkk.zluzj == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(22);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70962), 0);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99636), 1);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70912), 2);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71378), 3);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70502), 4);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71694), 5);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71732), 6);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71466), 7);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71808), 8);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70558), 9);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71510), 10);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70294), 11);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70640), 12);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71556), 13);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70336), 14);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70748), 15);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71602), 16);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70378), 17);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70830), 18);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71648), 19);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70420), 20);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(45718), 21);
					pelletro.gzfkk.zluzj = dictionary;
				}
				int value;
				if (pelletro.gzfkk.zluzj.TryGetValue(item, out value))
				{
					switch (value)
					{
					case 0:
					case 1:
						return HashingAlgorithmId.MD4;
					case 2:
					case 3:
						return HashingAlgorithmId.MD5;
					case 4:
					case 5:
					case 6:
					case 7:
					case 8:
						return HashingAlgorithmId.SHA1;
					case 9:
					case 10:
					case 11:
						return HashingAlgorithmId.SHA224;
					case 12:
					case 13:
					case 14:
						return HashingAlgorithmId.SHA256;
					case 15:
					case 16:
					case 17:
						return HashingAlgorithmId.SHA384;
					case 18:
					case 19:
					case 20:
					case 21:
						return HashingAlgorithmId.SHA512;
					}
				}
			}
			if (throwIfUnsupported)
			{
				throw new System.Security.Cryptography.CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99952) + item + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(47400));
			}
			// This is the enum's zero value, which callers cannot tell apart from a real member
			// with that value.
			return default(HashingAlgorithmId);
		}

		/// <summary>
		/// Same grouping as GetHashingAlgorithmId, but returns a name string and lacks that
		/// method's index 21 entry, so that identifier gives null.
		/// </summary>
		internal string GetHashAlgorithmName()
		{
			string value = identifier.Oid.Value;
			if (value != null)
			{
				if (pelletro.gzfkk.xnjek == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(21);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70962), 0);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(99636), 1);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70912), 2);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71378), 3);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70502), 4);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71694), 5);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71732), 6);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71466), 7);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71808), 8);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70558), 9);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71510), 10);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70294), 11);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70640), 12);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71556), 13);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70336), 14);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70748), 15);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71602), 16);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70378), 17);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70830), 18);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71648), 19);
					dictionary.Add(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70420), 20);
					pelletro.gzfkk.xnjek = dictionary;
				}
				int index;
				if (pelletro.gzfkk.xnjek.TryGetValue(value, out index))
				{
					switch (index)
					{
					case 0:
					case 1:
						return eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71002);
					case 2:
					case 3:
						return eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70952);
					case 4:
					case 5:
					case 6:
					case 7:
					case 8:
						return eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70532);
					case 9:
					case 10:
					case 11:
						return eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70606);
					case 12:
					case 13:
					case 14:
						return eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70714);
					case 15:
					case 16:
					case 17:
						return eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70796);
					case 18:
					case 19:
					case 20:
						return eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(70878);
					}
				}
			}
			// Reached for a null identifier value and for any identifier not in the table.
			return null;
		}

		/// <summary>
		/// Builds a symmetric algorithm from the identifier and reads its IV, and for ArcTwo also
		/// its effective key size, from the stored parameters.
		/// </summary>
		internal SymmetricKeyAlgorithm GetSymmetricKeyAlgorithm()
		{
			string value = identifier.Oid.Value;
			SymmetricKeyAlgorithm symmetricKeyAlgorithm = new SymmetricKeyAlgorithm(value);
			// ArcTwo parameters are a structure decoded into sqyfy; its oyvqq field becomes
			// EffectiveKeySize and its zvdsq field the IV.
			if (symmetricKeyAlgorithm.Algorithm == SymmetricKeyAlgorithmId.ArcTwo)
			{
				pelletro.sqyfy rc2Parameters = new pelletro.sqyfy();
				pelletro.DerDecoder.Decode(rc2Parameters, parameterData.Encoded);
				symmetricKeyAlgorithm.EffectiveKeySize = rc2Parameters.oyvqq;
				symmetricKeyAlgorithm.SetIV(rc2Parameters.zvdsq);
			}
			else
			{
				// For every other algorithm the parameters are expected to be a single OCTET
				// STRING, whose bytes are the IV.
				pelletro.Asn1OctetStringValue ivParameters = new pelletro.Asn1OctetStringValue();
				pelletro.DerDecoder.Decode(ivParameters, parameterData.Encoded);
				symmetricKeyAlgorithm.SetIV(ivParameters.Value);
			}
			return symmetricKeyAlgorithm;
		}

		/// <summary>
		/// Returns DSA domain parameters; the identifier must be the one GetKeyAlgorithm lists at
		/// index 12, and the parameters must be present.
		/// </summary>
		internal System.Security.Cryptography.DSAParameters GetDsaParameters()
		{
			if (identifier.Oid.Value != eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(71694))
			{
				throw new System.Security.Cryptography.CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(100004));
			}
			// Parameters yields an empty array when nothing was stored, which the next check turns
			// into an exception.
			byte[] parameters = Parameters;
			if (parameters.Length == 0)
			{
				throw new System.Security.Cryptography.CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(100068));
			}
			// The full DER parameter encoding is handed to bfzzk.njtzz, which produces the
			// DSAParameters.
			return pelletro.bfzzk.njtzz(parameters);
		}

		/// <summary>
		/// Decoding step one: the outer element must be a SEQUENCE, otherwise CheckTag rejects it.
		/// </summary>
		void pelletro.IAsn1Value.OnElementStart(pelletro.Asn1Tag tag, bool flag, int index)
		{
			pelletro.DerDecoder.CheckTag(pelletro.Asn1Tag.Sequence, tag, flag);
		}

		/// <summary>
		/// Decoding step two: each child element of the SEQUENCE gets a fresh target, the first an
		/// object identifier and the second a raw element keeping its full encoding.
		/// </summary>
		pelletro.IAsn1Value pelletro.IAsn1Value.GetChild(pelletro.Asn1Tag tag, bool flag, int index)
		{
			switch (index)
			{
			case 0:
				identifier = new pelletro.Asn1ObjectIdentifier();
				return identifier;
			case 1:
				parameterData = new pelletro.Asn1RawElement();
				return parameterData;
			default:
				// Children after the second get no target.
				return null;
			}
		}

		/// <summary>
		/// A SEQUENCE has only child elements, so its own content bytes need no handling.
		/// </summary>
		void pelletro.IAsn1Value.OnContent(byte[] buffer, int offset, int count)
		{
		}

		/// <summary>
		/// Decoding step three: an AlgorithmIdentifier without an identifier is rejected; missing
		/// parameters are allowed and leave parameterData null.
		/// </summary>
		void pelletro.IAsn1Value.OnElementEnd()
		{
			if (identifier == null || identifier.Oid == null)
			{
				throw new System.Security.Cryptography.CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(100118));
			}
		}

		/// <summary>
		/// Writes a SEQUENCE holding the identifier and, only when present, the raw parameter
		/// element, which is written back as it was decoded or built.
		/// </summary>
		void pelletro.IAsn1Value.WriteTo(pelletro.DerWriter writer)
		{
			writer.BeginSequence();
			if (parameterData == null)
			{
				pelletro.IAsn1Value[] array = new pelletro.IAsn1Value[1];
				array[0] = identifier;
				writer.WriteSequence(array);
			}
			else
			{
				pelletro.IAsn1Value[] array = new pelletro.IAsn1Value[2];
				array[0] = identifier;
				array[1] = parameterData;
				writer.WriteSequence(array);
			}
			writer.EndSequence();
		}

		private static int IndexOf(int value, params int[] values)
		{
			for (int i = 0; i < values.Length; i++)
			{
				if (value == values[i])
				{
					return i;
				}
			}
			return -1;
		}
	}
}
