/*
 * Builds OCSP-style request messages, fetches replies from a server through a file-backed cache,
 * and checks those replies. CreateRequestInfo produces a single-request message, which is the only
 * shape RequestTimestamp accepts. RequestTimestamp first tries the cache entry keyed by server and
 * request ID, then sends the DER-encoded request and caches a successful reply. ParseResponse
 * decodes both cached and received streams. FindSignerInfo and CheckSessionId inspect a parsed
 * reply. ValidateTimestamper verifies the reply's signature, preferring the first embedded
 * certificate when it chains to the given certificate.
 */
using System;
using System.IO;
using System.Linq;
using Rebex;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;

namespace pelletro
{
    /// <summary>
    /// Utility methods for requesting and verifying timestamps
    /// </summary>
    internal static class TimestampUtil
    {
        public const int DefaultSize = 16;

        /// <summary>
        /// Hashes the signer certificate's subject and its public key with the chosen algorithm and
        /// wraps them, with value as the first argument, in one certificate ID, so the message
        /// always holds exactly one request.
        /// </summary>
        public static OcspRequestMessage CreateRequestInfo(byte[] value, Certificate signerCert, HashingAlgorithmId hashAlgorithmId, byte[] sessionId)
        {
            byte[] issuerDN = HashingAlgorithm.ComputeHash(hashAlgorithmId, signerCert.GetSubject().ToArray());
            byte[] issuerKeyHash = HashingAlgorithm.ComputeHash(hashAlgorithmId, signerCert.GetPublicKey());
            var tspInfo = new OcspCertId(value, issuerDN, issuerKeyHash, hashAlgorithmId);

            // A nonce extension carrying sessionId is added only when sessionId is non-null;
            // otherwise the request carries an empty extension array.
            return sessionId == null
            	? new OcspRequestMessage(tspInfo, new OcspRequestExtension[0])
            	: new OcspRequestMessage(tspInfo, new []{OcspRequestExtension.CreateNonce(sessionId)});
		}

        /// <summary>
        /// Returns the first single response whose certificate ID serial number is byte-equal to
        /// cert, or null when none matches.
        /// </summary>
        public static OcspSingleResponse FindSignerInfo(this OcspReply tsp, byte[] cert)
        {
            return tsp.ResponseData.Responses.FirstOrDefault(u => ByteArrayHelper.AreEqual(u.CertificateId.SerialNumber, cert));
        }

        public static bool CheckSessionId(this OcspReply tsp, byte[] sessionId)
        {
			// Looks up one extension by key in the response data of the reply's basic response.
			var sessionIdAttr = tsp.BasicResponse.ResponseData.Extensions[eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(54340)];
            // A reply without that extension is accepted, so the check passes by default.
            if (sessionIdAttr == null)
			    return true;
            try
            {
            	// The extension value must decode as an ASN.1 OCTET STRING, and its contents are
            	// compared to sessionId byte for byte.
            	var attrValue = Asn1OctetStringValue.Decode(sessionIdAttr.Value).Value;
                return ByteArrayHelper.AreEqual(sessionId, attrValue);
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                // A value that fails to decode counts as a mismatch rather than an error.
                return false;
            }
        }

        #region Timestamp requesting

		/// <summary>
        /// Returns a valid cached timestamp, or sends the request to the specified server and caches the reply
        /// </summary>
        /// <param name="client">Client used for the cache and for sending the request</param>
        /// <param name="server">Server to request the timestamp from</param>
        /// <param name="tspInfo">Timestamp request generated with <see cref="TimestampUtil.CreateRequestInfo"/></param>
        /// <param name="cacheOnly">TRUE to use the cache only, without sending a request</param>
        /// <param name="log">Log</param>
        /// <param name="fromCache">Returns whether the timestamp has been taken from the cache</param>
        /// <returns>Timestamp with given parameters, or null</returns>
		public static OcspReply RequestTimestamp(OcspCertificateFileRepository client, string server, OcspRequestMessage tspInfo, bool cacheOnly, LibraryLog log, out bool fromCache)
        {
            OcspReply result = null;

            fromCache = false;
            // Exactly one request is required because the cache key is built from the first
            // request's certificate ID alone.
            if (tspInfo.Requests.Count != 1)
            {
                throw new ArgumentException("Only one timestamp per request can be downloaded!", "hashes");
            }
            LogHelper.WriteFormat(log, Rebex.LogLevel.Debug, "ntp-request",
                "Requesting timestamp from '{0}'...", new object[] { server });
			byte[] serializedTs;
            OcspCertId request = tspInfo.Requests[0].CertificateId;
            // The cache key combines the server, the serial number in hex and the Base64 issuer
            // name hash, so the same ID sent to two servers is cached separately.
            string cacheKey = TextHelper.Format(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(64090),
                new object[] { server, TextHelper.BytesToHex(request.SerialNumber), Convert.ToBase64String(request.IssuerNameHash) });
			// The cache stream, if any, is disposed before any network request is made.
			using (Stream cacheStream = client.LoadContent(cacheKey, log))
			{
                if (cacheStream != null)
				{
				    result = TimestampUtil.ParseResponse(cacheStream, log);
				    if (result != null)
					{
					    if (result.ResponseData?.Responses != null && result.ResponseData.Responses.Count > 0)
					    {
					        var c = result.ResponseData.Responses[0];
					        // A cached reply is reused only while the first response's NextUpdate,
					        // converted to UTC, is still in the future; a missing NextUpdate
					        // forces a new request.
					        if (c.NextUpdate.HasValue && jagkb.ToUtc(c.NextUpdate.Value) > DateTime.UtcNow)
					        {
					            LogHelper.WriteFormat(log, Rebex.LogLevel.Debug, "ntp-request",
                            		"A valid timestamp from '{0}' found in cache", new object[] { server });
					            fromCache = true;
					            return result;
					        }
							LogHelper.WriteFormat(log, Rebex.LogLevel.Debug, "ntp-request",
								"A timestamp from '{0}' found in cache is expired, requesting a new timestamp", new object[] { server });
					    }
					    else
					    {
					        LogHelper.WriteFormat(log, Rebex.LogLevel.Error, "ntp-request",
					            eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(64116), new object[] { server });
					    }
					}
					else
					{
						LogHelper.WriteFormat(log, Rebex.LogLevel.Error, "ntp-request",
							"A timestamp from '{0}' found in cache is broken, requesting a new timestamp", new object[] { server });
					}
				}
			}
			// With cacheOnly set, a cache miss or an expired or unreadable entry ends here with
			// null and fromCache false.
			if (cacheOnly)
            {
                LogHelper.WriteFormat(log, Rebex.LogLevel.Debug, "ntp-request",
                    "Caching disabled, timestamp request was not sent to the '{0}'", new object[] { server });
                return null;
            }
            LogHelper.WriteFormat(log, Rebex.LogLevel.Debug, "ntp-request",
                "Sending timestamp request to '{0}'...", new object[] { server });
			// The request is DER-encoded and logged in hex at verbose level before sending.
			serializedTs = DerWriter.Encode(tspInfo);
            log.WriteHex(Rebex.LogLevel.Verbose, "ntp-request", "Request: ", serializedTs, 0, serializedTs.Length);
			result = null;
			// Sends the encoded request to the server along with one extra string pair; a null
			// reply means nothing was received.
			var reply = naycj.wnkjd(server, serializedTs, log, "ntp-request", new qgkqu<string, string>[]
			{
			    vakzf.ygloq<string, string>(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(2926), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(64626))
			});
            if (reply != null)
            {
                LogHelper.WriteFormat(log, Rebex.LogLevel.Debug, "ntp-request",
                    "Reply from '{0}' received successfully.", new object[] { server });
				result = TimestampUtil.ParseResponse(reply, log);
				if (result != null)
				{
					switch (result.Status)
					{
					case OcspReplyStatus.Successful:
						// A successful status with no single responses is treated as invalid and
						// is not cached.
						if (result.ResponseData?.Responses == null || result.ResponseData.Responses.Count <= 0)
						{
							LogHelper.WriteFormat(log, Rebex.LogLevel.Debug, "ntp-request",
								"Invalid reply from '{0}' received", new object[] { server });
							return null;
						}
						LogHelper.WriteFormat(log, Rebex.LogLevel.Debug, "ntp-request",
							"Saving reply from '{0}' to cache...", new object[] { server });
						// ParseResponse has consumed the reply stream, so it is rewound before
						// saving; the stream must therefore be seekable.
						reply.Position = 0;
						// Only successful replies with at least one response reach the cache, and
						// the parsed result is then returned below.
						client.SaveContent(cacheKey, reply, log);
						break;
                   	case OcspReplyStatus.InternalError:
                   	case OcspReplyStatus.MalformedRequest:
                   	case OcspReplyStatus.NotUsed:
                   	case OcspReplyStatus.Unauthorized:
                   	case OcspReplyStatus.SignatureRequired:
                   	// Every non-successful status returns null without caching, including
                   	// TryLater, which reaches this branch through default.
                   	default:
                       	LogHelper.WriteFormat(log, Rebex.LogLevel.Debug, "ntp-request",
                         	"Server '{0}' returned a reply with {1} status", new object[] { server, GetStatusText(result.Status) });
                       	return null;
                   }
				}
				else
				{
					LogHelper.WriteFormat(log, Rebex.LogLevel.Error, "ntp-request",
						"Invalid reply from '{0}' received", new object[] { server });
					return null;
				}
			}
			else
			{
			    LogHelper.WriteFormat(log, Rebex.LogLevel.Error, "ntp-request",
			        eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(65080), new object[] { server });
			}
			// Reached either with the parsed reply after caching, or with null when the server
			// sent nothing.
			return result;
		}

        /// <summary>
        /// Maps a reply status to the text used in RequestTimestamp's log message; any unlisted
        /// value gives "Unknown".
        /// </summary>
        private static string GetStatusText(OcspReplyStatus status)
        {
            switch (status)
            {
                case OcspReplyStatus.InternalError: return "Invalid reply";
                case OcspReplyStatus.Successful: return "Successful";
                case OcspReplyStatus.MalformedRequest: return "Message is not formatted properly";
                case OcspReplyStatus.TryLater: return "Timestamp service not available";
                case OcspReplyStatus.NotUsed: return "One of the extensions is unknown";
                case OcspReplyStatus.Unauthorized: return "One of the extensions is not allowed";
                case OcspReplyStatus.SignatureRequired: return "Certificate required";
                default: return "Unknown";
            }
        }

        /// <summary>
        /// Decodes a DER-encoded reply from the stream into a new OcspReply; used for both cached
        /// and freshly received data.
        /// </summary>
        public static OcspReply ParseResponse(Stream data, LibraryLog log)
        {
            try
            {
                var tsp = new OcspReply();
                using (var serializer = new DerDecoder(tsp))
                    vrtcn.hahdg(data, serializer);
                return tsp;
            }
            catch (System.Security.Cryptography.CryptographicException ex)
            {
                // Only CryptographicException is caught, logged and turned into null; other
                // exceptions reach the caller.
                LogHelper.WriteFormat(log, Rebex.LogLevel.Error, "ntp-request", "Corruped or invalid response: {0}", new object[] { ex });
                return null;
            }
        }

        #endregion

        #region Certificate verification

        /// <summary>
        /// Verifies the certificate of the timestamp server used to sign a timestamp
        /// </summary>
        /// <param name="tsp">Timestamp</param>
        /// <param name="tsCert">Trusted timestamp server certificate</param>
        /// <param name="log">Log</param>
        /// <returns>Validation status</returns>
        public static ValidationStatus ValidateTimestamper(OcspReply tsp, Certificate tsCert, LibraryLog log)
        {
            // Replies signed with an MD5-based algorithm are rejected before any certificate is
            // examined.
            HashingAlgorithmId hashAlgorithm = tsp.BasicResponse.SignatureAlgorithm.GetHashingAlgorithmId(false);
            if (hashAlgorithm == HashingAlgorithmId.MD5)
            {
                return ValidationStatus.UnsupportedSignatureAlgorithm;
            }

            // When the reply embeds certificates, the first is taken as the signer and checked
            // against tsCert; any failure in this branch only logs and falls back to verifying
            // with tsCert itself.
            var certs = tsp.BasicResponse.Certificates;
            if (certs != null && certs.Count > 0)
			{
				Certificate timestamperCert = certs[0];
				var extKeyUsage = timestamperCert.GetEnhancedUsage();
				// The embedded certificate must list one specific enhanced key usage; a
				// certificate with no enhanced usage at all fails this check too.
				if (extKeyUsage == null || Array.IndexOf(extKeyUsage, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(65436)) < 0)
				{
					log.Write(Rebex.LogLevel.Debug, "ntp-request",
						"Timestamper certificate does not specify proper enhanced key usage.");
				}
				// the timestamper certificate must be issued by the trusted certificate
				else if (!timestamperCert.GetIssuer().Equals(tsCert.GetSubject()))
				{
					log.Write(Rebex.LogLevel.Debug, "ntp-request",
						"Timestamper certificate should not be self-signed. Ignoring it.");
				}
				else
				{
					bool chainValid;
					// With a single embedded certificate, or when the second one has tsCert's
					// public key, the first must be signed directly by tsCert; otherwise the whole
					// embedded list is validated as a chain with revocation checking skipped.
					if (certs.Count == 1 || ByteArrayHelper.AreEqual(tsCert.GetPublicKey(), certs[1].GetPublicKey()))
					{
						chainValid = timestamperCert.IsSignedBy(tsCert);
						if (!chainValid)
						{
							log.Write(Rebex.LogLevel.Debug, "ntp-request",
								"Timestamper's certificate chain does not match given trusted certificate. Ignoring it.");
						}
					}
					else
					{
						var chain = new CertificateChain(certs.ToArray());
						ValidationResult status = chain.Validate(ValidationOptions.SkipRevocationCheck);
						chainValid = status.Valid;
						if (!chainValid)
						{
							LogHelper.WriteFormat(log, Rebex.LogLevel.Debug, "ntp-request",
								"Certificate chain validation returned error, error code: {0}, status {1}",
								new object[] { status.NativeErrorCode, status.Status });
						}
					}

					if (chainValid)
					{
						var tsExts = timestamperCert.Extensions;
						// Whether this extension is present only changes what is logged; it does
						// not affect the result.
						bool hasExtension = tsExts.Any(ext => ext.Oid == eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(66618));
						if (hasExtension)
						{
							log.Write(Rebex.LogLevel.Debug, "ntp-request",
								"Timestamper certificate doesn't specify NotAfter, which is required.");
						}
						else
						{
							// Authority information access and CRL distribution points are read
							// only to report their counts; null lists are shown as unspecified.
							var crls = timestamperCert.GetAuthorityInfoAccess();
							var crlDPs = timestamperCert.GetCrlDistributionPoints();
							LogHelper.WriteFormat(log, Rebex.LogLevel.Debug, "ntp-request",
								"Timestamper certificate has {0} CRLs and {1} CRLDPs. It may take some time to download them, please wait...",
								new object[]
								{
									crls == null ? "unspecified" : crls.Count.ToString(),
									crlDPs == null ? "unspecified" : crlDPs.Count.ToString()
								});
						}

						// The reply is accepted when its signature verifies with the embedded
						// certificate; if not, control drops to the fallback below.
						if (tsp.BasicResponse.VerifySignature(timestamperCert))
						{
							return ValidationStatus.Ok;
						}
						log.Write(Rebex.LogLevel.Debug, "ntp-request",
							"Cannot check timestamper's certificate revocation");
					}
				}
		    }

		    // Every path that did not return Ok ends here, and the signature must verify with
		    // tsCert directly; for example, a reply with no embedded certificates that is signed
		    // with tsCert's key yields Ok.
		    return tsp.BasicResponse.VerifySignature(tsCert) ? ValidationStatus.Ok : ValidationStatus.SignatureNotValid;
		}

        #endregion
    }
}
