/*
 * Builds the client reply to a challenge made of key=value directives, and checks the server's
 * later reply against a value derived at the same time. The challenge is parsed into a dictionary
 * with uppercased keys, which GetDirective reads, giving an empty string for any absent directive.
 * BuildResponse gathers the directives and has ComputeResponseValue derive the response with the
 * shared hashAlgorithm. It then writes the fields in a fixed order, as Base64 when encodeResponse
 * is set. ComputeResponseValue also stores expectedServerResponse, so VerifyServerResponse can
 * only return true after a response has been built on the same instance; before that the stored
 * value is null and never equals the extracted text.
 */
namespace DigestAuthentication
{
    internal partial class DigestMd5Mechanism
    {
        public const string LatinOneEncodingError = "Digest-MD5 credentials cannot be fully encoded using Latin-1 and the server doesn't support any other encoding.";
        public const string NoQualityOfProtectionError = "Server offers no recognizable Digest-MD5 quality-of-protection value.";

        /// <summary>
        /// Raw challenge text that ParseChallenge scans; it must be set before parsing.
        /// </summary>
        private string challenge;
        /// <summary>
        /// Parsed directives keyed by uppercased name, so lookups through GetDirective ignore case;
        /// ParseChallenge adds to it with Add, so a repeated key in the challenge throws
        /// ArgumentException.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> directives;
        /// <summary>
        /// Used to build the digest URI when BuildResponse is given no explicit one.
        /// </summary>
        private string serviceName;
        /// <summary>
        /// Client nonce that goes into both the written response and every hash input, so the two
        /// stay consistent.
        /// </summary>
        private string clientNonce;
        /// <summary>
        /// Hex digest the server must send back; written by ComputeResponseValue and read by
        /// VerifyServerResponse.
        /// </summary>
        private string expectedServerResponse;
        /// <summary>
        /// Single hash instance used for every digest step in this class.
        /// </summary>
        private readonly Rebex.Security.Cryptography.HashingAlgorithm hashAlgorithm;
        /// <summary>
        /// When true, BuildResponse returns the reply as Base64 bytes in the encoding EncodeBase64
        /// picks, instead of plain text.
        /// </summary>
        private readonly bool encodeResponse;

        /// <summary>
        /// Delegates to the three-argument constructor with true as its last argument.
        /// </summary>
        public DigestMd5Mechanism(string data, string service)
            : this(data, service, true)
        {

        }

        /// <summary>
        /// Passes a null digestUri, so the URI becomes serviceName, a fixed string and the realm
        /// directive. It also passes false for useDefaultQop, so the quality of protection comes
        /// from SelectQualityOfProtection and ComputeResponseValue takes its raw-character session
        /// key branch.
        /// </summary>
        public string CreateResponse(string userName, string password)
        {
            return BuildResponse(userName, password, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(82856), null, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(82884), false);
        }

        /// <summary>
        /// The response is computed before any text is appended, because ComputeResponseValue
        /// throws on unencodable credentials and sets expectedServerResponse. Fields whose values
        /// are empty are skipped; only the user name and the response are always written.
        /// </summary>
        public string BuildResponse(string userName, string password, string method, string digestUri, string uriPrefix, bool useDefaultQop)
        {
            var builder = new System.Text.StringBuilder();

            string charset = GetDirective(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(82908));
            string authorizationId = GetDirective(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(82926));
            string realm = GetDirective(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(82944));
            string nonce = GetDirective(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(67152));
            string cnonce = clientNonce;
            // The same flag also tells ComputeResponseValue whether to use the hex form of the
            // intermediate hash.
            string qop = useDefaultQop ? eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(82958) : SelectQualityOfProtection();
            string uri = (digestUri != null) ? digestUri : (serviceName + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(37682) + realm);
            // Nonce count is a fixed value, so every response built by this instance uses the same
            // count.
            string nonceCount = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(82970);
            string lastDirective = GetDirective(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(82990));
            string algorithm = GetDirective(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25696));

            // Uses the already resolved qop and uri, so the hashed values match what is written
            // below.
            string response = ComputeResponseValue(userName, password, qop, method, uri, useDefaultQop);

            if (charset.Length > 0)
            {
                builder.Append(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83006) + charset + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(2888));
            }

            builder.Append(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83026) + userName + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(53034));

            if (realm.Length > 0)
            {
                builder.Append(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83050) + realm + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(53034));
            }

            if (nonce.Length > 0)
            {
                builder.Append(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83072) + nonce + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(53034));
            }

            if (uri.Length > 0)
            {
                // uriPrefix is written directly in front of the field text; a null prefix adds
                // nothing, because string concatenation treats null as empty.
                builder.Append(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(2888) + uriPrefix + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83094) + uri + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(53034));
            }

            if (algorithm.Length > 0)
            {
                builder.Append(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83102) + algorithm + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(53034));
            }
            builder.Append(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83132) + response + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(53034));

            if (qop.Length > 0)
            {
                builder.Append(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83160) + qop + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(53034));
            }

            if (nonceCount.Length > 0)
            {
                // Appended without the closing string used by the other fields, so the count stays
                // unquoted in the output.
                builder.Append(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83178) + nonceCount);
            }

            if (cnonce.Length > 0)
            {
                builder.Append(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83192) + cnonce + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(53034));
            }

            if (authorizationId.Length > 0)
            {
                builder.Append(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83216) + authorizationId + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(53034));
            }

            if (lastDirective.Length > 0)
            {
                builder.Append(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83242) + lastDirective + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(53034));
            }

            // EncodeBase64 reads the charset directive again, so the byte encoding follows what
            // the server announced.
            if (encodeResponse)
            {
                return EncodeBase64(builder.ToString());
            }

            return builder.ToString();
        }

        /// <summary>
        /// Returns the first entry of a fixed preference list that the server offers. If the server
        /// offers nothing, or none of the preferred values, it falls back to the default value also
        /// used when useDefaultQop is true.
        /// </summary>
        internal string SelectQualityOfProtection()
        {
            string selected = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(82958);
            string offered = GetDirective(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83266));
            if (offered.Length == 0)
            {
                return selected;
            }
            char[] separators = new char[] { ' ', ',', '\t', '\r', '\n' };
            // Consecutive separators such as a comma then a space yield empty entries, which never
            // match a preferred value and are harmless.
            string[] offeredValues = offered.Split(separators);
            string[] preferred = new string[] { eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83276), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(82958) };
            // Preference order wins over the server's order: the loop stops at the first preferred
            // value found anywhere in the offered list.
            for (int index = 0; index < preferred.Length; index++)
            {
                if (System.Array.IndexOf(offeredValues, preferred[index]) >= 0)
                {
                    selected = preferred[index];
                    break;
                }
            }
            return selected;
        }

        /// <summary>
        /// The encoding is chosen only by whether the charset directive is present, not by its
        /// value.
        /// </summary>
        private string EncodeBase64(string text)
        {
            string charset = GetDirective(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(82908));
            string encodingName;
            if (charset.Length == 0)
            {
                encodingName = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(15888);
            }
            else
            {
                encodingName = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(15314);
            }
            System.Text.Encoding encoding = Rebex.EncodingTools.GetEncoding(encodingName);
            byte[] bytes = encoding.GetBytes(text);
            return System.Convert.ToBase64String(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// BitConverter.ToString gives uppercase hex pairs joined by separators; the Replace call
        /// and the invariant lowercasing shape this into the hex text that is hashed and compared.
        /// </summary>
        private static string ToHex(byte[] data)
        {
            return System.BitConverter.ToString(data).Replace(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(946), "").ToLower(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Derives the session key from the hashed credentials, then hashes it with the nonces, qop
        /// and a hash of method and URI. A second digest, which uses an empty method, becomes
        /// expectedServerResponse. All strings go through ToBytes, which keeps only the low byte of
        /// each char; that is why the credentials are first turned into one-byte characters by
        /// ToLatinOne.
        /// </summary>
        private string ComputeResponseValue(string userName, string password, string qop, string method, string digestUri, bool hexSessionKey)
        {
            string authorizationId = GetDirective(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(82926));
            string realm = GetDirective(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(82944));
            string nonce = GetDirective(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(67152));
            string cnonce = clientNonce;
            string nonceCount = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(82970);
            string algorithm = GetDirective(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25696));
            // May throw CryptographicException before any state changes, leaving any earlier
            // expectedServerResponse in place.
            userName = ToLatinOne(userName);
            password = ToLatinOne(password);
            string sessionKey = userName + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + realm + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + password;
            byte[] hash = hashAlgorithm.ComputeHash(ToBytes(sessionKey));
            // Only when the algorithm directive matches one value, compared case-insensitively, is
            // the first hash rehashed with the nonces and optional authorization id. Otherwise the
            // plain credential hash is the session key.
            if (string.Compare(algorithm, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83296), System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                if (hexSessionKey)
                {
                    // The hex form turns a 16-byte hash into 32 hex characters; the other branch
                    // keeps 16 characters, one per raw byte.
                    sessionKey = ToHex(hash) + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + nonce + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + cnonce;
                }
                else
                {
                    sessionKey = ToCharString(hash) + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + nonce + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + cnonce;
                }
                if (authorizationId.Length > 0)
                {
                    sessionKey = sessionKey + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + authorizationId;
                }
                hash = hashAlgorithm.ComputeHash(ToBytes(sessionKey));
            }
            sessionKey = ToHex(hash);

            string clientPart = null;
            string serverPart = null;
            string lowerQop = qop.ToLower(System.Globalization.CultureInfo.InvariantCulture);
            // Known qop values select the URI forms; any unrecognised value, including an empty
            // one, falls into this first branch without the extra suffix.
            if (lowerQop == null
                || lowerQop == eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(82958)
                || (lowerQop != eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83276) && lowerQop != eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83316)))
            {
                clientPart = method + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + digestUri;
                // The server part starts with the separator and no method, so it differs from the
                // client part only by the missing method.
                serverPart = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + digestUri;
            }
            else
            {
                clientPart = method + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + digestUri + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83338);
                serverPart = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + digestUri + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83338);
            }
            hash = hashAlgorithm.ComputeHash(ToBytes(clientPart));
            clientPart = ToHex(hash);
            hash = hashAlgorithm.ComputeHash(ToBytes(serverPart));
            serverPart = ToHex(hash);

            string response = sessionKey + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + nonce + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + nonceCount + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + cnonce + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + qop + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + clientPart;
            hash = hashAlgorithm.ComputeHash(ToBytes(response));
            response = ToHex(hash);
            // Built from the same session key, nonces and qop as the client response, so only the
            // method-and-URI hash differs between the two digests.
            expectedServerResponse = sessionKey + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + nonce + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + nonceCount + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + cnonce + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + qop + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6062) + serverPart;
            hash = hashAlgorithm.ComputeHash(ToBytes(expectedServerResponse));
            expectedServerResponse = ToHex(hash);
            return response;
        }

        /// <summary>
        /// If the text survives a Latin-1 round trip unchanged, it is returned as one char per
        /// Latin-1 byte. Otherwise it is only accepted when the server announced a charset, and it
        /// is then returned as one char per UTF-8 byte.
        /// </summary>
        private string ToLatinOne(string text)
        {
            // Characters the encoding can't represent are substituted during GetBytes, so
            // comparing the decoded text with the input detects any loss.
            System.Text.Encoding encoding = Rebex.EncodingTools.GetEncoding(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(15888));
            byte[] bytes = encoding.GetBytes(text);
            string roundTrip = encoding.GetString(bytes, 0, bytes.Length);
            if (roundTrip == text)
            {
                return ToCharString(bytes);
            }

            string charset = GetDirective(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(82908));
            if (charset.Length > 0)
            {
                return ToCharString(System.Text.Encoding.UTF8.GetBytes(text));
            }

            throw new System.Security.Cryptography.CryptographicException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83408));
        }

        /// <summary>
        /// Throws FormatException if data is not valid Base64. The bytes become one char each, so
        /// non-ASCII bytes map straight to chars 128 to 255.
        /// </summary>
        public bool VerifyServerResponse(string data)
        {
            byte[] bytes = System.Convert.FromBase64String(data);
            string text = ToCharString(bytes);
            int position = text.IndexOf(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83634));
            if (position < 0)
            {
                return false;
            }
            // The second search starts past the first match, and the value is everything after the
            // found character up to the end of the text.
            position = text.IndexOf(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(53016), position + 7);
            if (position < 0)
            {
                return false;
            }
            string value = text.Substring(position + 1);
            // Exact, case-sensitive string comparison against the stored hex digest.
            return value == expectedServerResponse;
        }

        internal string GetDirective(string name)
        {
            // Uppercasing with the invariant culture matches how ParseChallenge stores keys, so
            // callers may pass any case.
            name = name.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
            if (directives.ContainsKey(name))
            {
                return directives[name];
            }

            return "";
        }

        /// <summary>
        /// Reads key=value pairs from challenge until no pair remains. Parsing stops silently,
        /// keeping what was read so far, when no equals sign follows, a key would be empty, a value
        /// is missing, or a quote is unterminated.
        /// </summary>
        private void ParseChallenge()
        {
            int start = 0;
            do
            {
                int equalsIndex = challenge.IndexOf('=', start);
                // Also true when the equals sign sits right at start, which means an empty key.
                if (equalsIndex <= start)
                {
                    return;
                }
                string key = challenge.Substring(start, equalsIndex - start).Trim();
                if (equalsIndex + 1 >= challenge.Length)
                {
                    return;
                }
                string value;
                int end;
                if (challenge[equalsIndex + 1] == '"')
                {
                    // Quoted strings must have value in quotes.
                    end = ReadQuotedValue(challenge, equalsIndex + 1, out value);
                    if (end < 0)
                    {
                        // No terminating "
                        return;
                    }
                }
                else
                {
                    int valueStart = equalsIndex + 1;
                    // An unquoted value runs up to the next separator string, or to the end of the
                    // challenge.
                    end = challenge.IndexOf(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(14154), valueStart);
                    if (end < 0)
                    {
                        end = challenge.Length;
                    }
                    // All the rest, trimmed
                    value = challenge.Substring(valueStart, end - valueStart).Trim();
                }
                directives.Add(key.ToUpper(System.Globalization.CultureInfo.InvariantCulture), value);
                // Find the next key/value pair
                start = challenge.IndexOf(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(14154), end) + 1;
            }
            while (start > 0);
        }

        /// <summary>
        /// beg must point at an opening quote. Returns the index of the closing quote, or -1 when
        /// there is none; a quote preceded by a backslash is treated as part of the value, and the
        /// value is unescaped before it is returned.
        /// </summary>
        private int ReadQuotedValue(string text, int beg, out string value)
        {
            value = null;

            if (text[beg] != '"')
            {
                throw new System.InvalidOperationException(pelletro.TextHelper.Format(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(83652), new object[] { beg }));
            }
            int valueStart = beg + 1;
            if (valueStart >= text.Length)
            {
                return -1;
            }
            int end = text.IndexOf('"', valueStart);
            if (end < 0)
            {
                return -1;
            }
            // Example: for "a\"b" the first quote found follows a backslash, so the search moves
            // on to the final quote, and the value becomes a"b after Unescape.
            while (challenge[end - 1] == '\\')
            {
                if (end + 1 >= challenge.Length)
                {
                    return -1;
                }
                end = challenge.IndexOf('"', end + 1);
                if (end < 0)
                {
                    return -1;
                }
            }
            value = challenge.Substring(valueStart, end - valueStart);
            value = Unescape(value);
            return end;
        }

        /// <summary>
        /// Removes each backslash and keeps the character after it, so a doubled backslash yields
        /// one backslash and an escaped quote yields a quote.
        /// </summary>
        private string Unescape(string text)
        {
            int escapeIndex = text.IndexOf('\\');
            if (escapeIndex < 0)
            {
                return text;
            }
            int position = 0;
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            while (escapeIndex >= 0)
            {
                builder.Append(text.Substring(position, escapeIndex - position));
                position = escapeIndex + 1;
                // A backslash at or next to the end stops the search; the remaining text, possibly
                // empty, is appended below.
                if (position + 1 >= text.Length)
                {
                    escapeIndex = -1;
                }
                else
                {
                    // Searching from position + 1 skips the escaped character itself, so an
                    // escaped backslash is never taken as a new escape.
                    escapeIndex = text.IndexOf('\\', position + 1);
                }
            }
            builder.Append(text.Substring(position));
            return builder.ToString();
        }

        /// <summary>
        /// Keeps only the low byte of each char, so chars above 255 are truncated; the inverse of
        /// ToCharString for chars 0 to 255.
        /// </summary>
        private static byte[] ToBytes(string text)
        {
            byte[] bytes = new byte[text.Length];
            for (int index = 0; index < text.Length; index++)
            {
                bytes[index] = (byte)text[index];
            }
            return bytes;
        }

        /// <summary>
        /// Maps each byte to the char of the same value, so ToBytes restores the bytes exactly.
        /// </summary>
        private static string ToCharString(byte[] data)
        {
            char[] chars = new char[data.Length];
            for (int index = 0; index < data.Length; index++)
            {
                chars[index] = (char)data[index];
            }
            return new string(chars);
        }
    }
}
