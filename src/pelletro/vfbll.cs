/*
 * Keeps a registry of named key strings and checks a caller's context against them. pmjft and
 * emftz add, replace and remove keys. smpco tries each stored key in order and, if none passes,
 * may fall back to a key read from the end of the caller's assembly file. It returns a zpsfg value
 * on success or throws iezds. Parsed keys are one type byte followed by bytes decoded from Base64.
 * These bytes go through an RSAManaged public operation, and the result gives an expiry, a start
 * 64 days earlier, a minimum build and flags. Both registry collections are guarded by locking
 * keysByName, and decoded results are cached in decodedKeys under their own lock.
 */
namespace pelletro {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Security.Cryptography;
    internal static class vfbll {
        /// <summary>
        /// Key types are letters from this base up to base+25 ('A'..'Z'). File keys are always
        /// tagged with it.
        /// </summary>
        private const byte KeyTypeBase = (byte) 'A';
        /// <summary>
        /// keysByName and keys hold the same array instances, so List.Remove, which compares arrays
        /// by reference, finds the entry that belongs to a name.
        /// </summary>
        private static Dictionary<string, byte[]> keysByName;
        private static List<byte[]> keys;
        /// <summary>
        /// Keyed by the Base64 text of the whole key, type byte included. Failed decodes are stored
        /// as null, so they are not tried again.
        /// </summary>
        private static readonly Dictionary<string, byte[]> decodedKeys;
        /// <summary>
        /// Returns the parse error instead of throwing. Replacing a name removes its old array from
        /// keys and appends the new one, so the replaced key moves to the end of the check order.
        /// </summary>
        internal static iezds pmjft(string name, string key) {
            byte[] parsed;
            lock (keysByName) {
                iezds error = ParseKey(key, out parsed);
                if (error != null) {
                    return error;
                }
                byte[] previous;
                if (keysByName.TryGetValue(name, out previous)) {
                    keysByName[name] = parsed;
                    keys.Remove(previous);
                } else {
                    keysByName.Add(name, parsed);
                }
                keys.Add(parsed);
                return null;
            }
        }
        /// <summary>
        /// An unknown name is ignored.
        /// </summary>
        internal static void emftz(string name) {
            byte[] key;
            lock (keysByName) {
                if (keysByName.TryGetValue(name, out key)) {
                    keysByName.Remove(name);
                    keys.Remove(key);
                }
            }
        }
        private static string GetCodeBase(Assembly assembly) {
            if (assembly == null) {
                return null;
            }
            AssemblyName assemblyName = assembly.GetName();
            if (assemblyName == null) {
                return null;
            }
            return assemblyName.CodeBase;
        }
        /// <summary>
        /// Builds a 33-byte key: type 'A' followed by the file's last 32 bytes. In a file shorter
        /// than that, the seek goes before the start and FileStream raises IOException, which is
        /// caught below. Other exception types propagate.
        /// </summary>
        private static byte[] ReadFileKey(string path) {
            try {
                using (FileStream stream = gwytt.jvxya(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                    byte[] key = new byte[1 + 32];
                    key[0] = KeyTypeBase;
                    stream.Seek(-32L, SeekOrigin.End);
                    stream.Read(key, 1, 32);
                    return key;
                }
            } catch (ArgumentException) {
                return null;
            } catch (IOException) {
                return null;
            } catch (UnauthorizedAccessException) {
                return null;
            }
        }
        private static iezds CheckFileKey(string path, string product, int build) {
            // A missing or empty path, a file that does not exist, or an unreadable key all end in
            // the uwgsm failure.
            if (!string.IsNullOrEmpty(path) && File.Exists(path)) {
                byte[] key = ReadFileKey(path);
                if (key != null) {
                    return CheckKey(key, product, build);
                }
            }
            return iezds.uwgsm(product);
        }
        private static iezds ParseKey(string text, out byte[] key) {
            // The '#' key is a marker that smpco treats as never valid.
            byte[] emptyKey = new byte[1];
            emptyKey[0] = (byte) '#';
            if (string.IsNullOrEmpty(text)) {
                key = null;
                return new iezds(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(125114));
            }
            // Strips '=' from both ends first and then whitespace, so text made only of padding
            // becomes the '#' marker rather than an error.
            text = text.Trim(new[] {'='}).Trim();
            if (text.Length == 0) {
                key = emptyKey;
                return null;
            }
            // Clamping stops a character above 255 from wrapping into range: a plain byte cast
            // would turn U+0141 into 0x41 ('A'). Clamped to 255, it fails the range check instead.
            byte keyType = (byte) Math.Max(0, Math.Min(255, (int) text[0]));
            if (keyType < KeyTypeBase || keyType > KeyTypeBase + 25) {
                key = null;
                return new iezds(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(125160));
            }
            // Type 'P' (base+15) is also mapped to the '#' marker.
            if (keyType == KeyTypeBase + 15) {
                key = emptyKey;
                return null;
            }
            text = text.Substring(1);
            int paddedLength;
            // Rounds the length up to a multiple of 4 to put back the padding trimmed above:
            // length 10 gives (13|3)-3 = 12, and length 8 stays 8.
            paddedLength = (text.Length + 3 | 3) - 3;
            text = text.PadRight(paddedLength, '=');
            byte[] decoded;
            try {
                decoded = Convert.FromBase64String(text);
            } catch (FormatException) {
                key = null;
                return new iezds(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(125210));
            }
            key = new byte[decoded.Length + 1];
            key[0] = keyType;
            decoded.CopyTo(key, 1);
            return null;
        }
        private static byte[] DecodeKey(byte[] key) {
            // The lock is released while decoding, so two threads may decode the same key; the
            // later store overwrites the earlier one.
            string cacheKey = Convert.ToBase64String(key);
            byte[] decoded;
            lock (decodedKeys) {
                if (decodedKeys.TryGetValue(cacheKey, out decoded)) {
                    return decoded;
                }
            }

            RSAParameters parameters;
            parameters = default(RSAParameters);
            parameters.Modulus = new byte[32];

            byte[] exponent = new byte[3];
            // Exponent bytes {1,0,1} are 65537 in big-endian order.
            exponent[0] = 1;
            exponent[2] = 1;
            parameters.Exponent = exponent;
            var rsa = new Rebex.Security.Cryptography.RSAManaged(true);
            rsa.ImportParameters(parameters);

            // The type byte is dropped; only the Base64-decoded bytes go through the RSA
            // operation.
            byte[] payload = new byte[key.Length - 1];
            Array.Copy(key, 1, payload, 0, payload.Length);

            try {
                decoded = rsa.EncryptValue(payload);
                decoded = Rebex.Security.Cryptography.RSAManaged.owgea(decoded, 7, true);
            } catch (CryptographicException) {
                decoded = null;
            }

            lock (decodedKeys) {
                decodedKeys[cacheKey] = decoded;
            }

            return decoded;
        }
        private static void ReadKeyData(byte[] data, out System.DateTime validFrom, out System.DateTime validTo, out int keyBuild, out int flags) {
            // Big-endian 16-bit values: bytes 0x01,0x02 give 258 days, added to the fixed base
            // date.
            int days = data[0] * 256 + data[1];
            keyBuild = data[2] * 256 + data[3];
            flags = data[4];
            validTo = new System.DateTime(2010, 12, 31).AddDays(days);
            validFrom = validTo.AddDays(-64);
        }
        /// <summary>
        /// If the check below returns true, nothing is decoded: the dates stay at
        /// DateTime.MinValue, so any current time is past validTo and the result is the yfqkt
        /// failure.
        /// </summary>
        private static iezds CheckKey(byte[] key, string product, int build) {
            int keyBuild = 0;
            System.DateTime validFrom = default(System.DateTime), validTo = default(System.DateTime);
            bool checkBuild = true;
            if (!eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(3332)) {
                byte[] data = DecodeKey(key);
                if (data == null) {
                    return new iezds(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(125274));
                }

                int flags;
                ReadKeyData(data, out validFrom, out validTo, out keyBuild, out flags);

                // Bit 0 of flags marks a key that never passes.
                bool disabled = ((flags & 1) != 0);
                if (disabled) {
                    return iezds.uwgsm(product);
                }

                // The build floor applies only when keyBuild is below 65535 and the caller gives a
                // positive build. For example, keyBuild 120 rejects build 118 and accepts 120.
                checkBuild = keyBuild < 65535 && build > 0;
            }

            if (checkBuild) {
                if (build < keyBuild) {
                    return new iezds(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(125318));
                }
            }

            // Uses local time, and both limits are inclusive: exactly validTo still passes.
            System.DateTime now = DateTime.Now;
            if (now < validFrom) {
                return new iezds(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(125506));
            }

            if (now > validTo) {
                return iezds.yfqkt(product);
            }

            return null;
        }
        internal static zpsfg smpco(ujfwd context) {
            var product = context.ywsjt;
            int build;
            build = context.qjnmt;
            // A zero rrprx returns qiihs without looking at any key.
            if (context.rrprx == 0) {
                return zpsfg.qiihs;
            }

            // Held for the whole check, so pmjft and emftz cannot change keys while it is being
            // iterated.
            lock (keysByName) {
                iezds failure;
                failure = null;
                foreach (byte[] key in keys) {
                    switch ((char) key[0]) {
                        case '#':
                            // A '#' entry records a failure only if none exists yet, so it never
                            // hides a more specific error.
                            if (failure == null) {
                                failure = iezds.uwgsm(product);
                            }

                            break;
                        case 'A':
                        case 'T':
                            // Each failing 'A' or 'T' key overwrites the stored failure, so the
                            // error that gets thrown comes from the last checked key.
                            failure = CheckKey(key, product, build);
                            if (failure == null) {
                                return zpsfg.rmnxw;
                            }

                            break;
                        // An 'F' key throws at once, even if a later key would pass. Key letters
                        // other than '#', 'A', 'T' and 'F' are skipped.
                        case 'F':
                            throw new iezds(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(127630) + product + eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(127710));
                    }
                }

                if (context.rrprx != lxopl.idyex) {
                    if (!jagkb.rrgyt) {
                        var assembly = context.jhokf;
                        if (assembly != null) {
                            var assemblyName = assembly.GetName();
                            if (assemblyName != null) {
                                // The file fallback runs only when the assembly's simple name
                                // equals the product name.
                                if (assemblyName.Name == product) {
                                    var location = GetCodeBase(assembly);
                                    var fileFailure = CheckFileKey(location, product, build);
                                    if (fileFailure == null) {
                                        return zpsfg.rmnxw;
                                    }

                                    // An error from an earlier registered key takes priority over
                                    // the file's error.
                                    failure = failure ?? fileFailure;
                                }
                            }
                        }
                    }
                }

                throw failure ?? iezds.uwgsm(product);
            }
        }
        static vfbll() {
            eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
            keysByName = new Dictionary<string, byte[]>();
            keys = new List<byte[]>();
            // Ordinal comparison, because Base64 is case-sensitive.
            decodedKeys = new Dictionary<string, byte[]>(StringComparer.Ordinal);
        }
    }
}
