namespace DigestAuthentication
{
    internal partial class DigestMd5Mechanism
    {
        /// <summary>
        /// Reads the server's challenge; when responses are base64-encoded the challenge comes
        /// base64-encoded as well. Each mechanism gets a fresh random client nonce.
        /// </summary>
        public DigestMd5Mechanism(string data, string service, bool encodeResponse)
        {
            this.encodeResponse = encodeResponse;
            this.challenge = encodeResponse ? ToCharString(System.Convert.FromBase64String(data)) : data;
            this.serviceName = service;
            this.directives = new System.Collections.Generic.Dictionary<string, string>();
            this.hashAlgorithm = new Rebex.Security.Cryptography.HashingAlgorithm(Rebex.Security.Cryptography.HashingAlgorithmId.MD5);
            this.clientNonce = ToHex(Rebex.Security.Cryptography.CryptoHelper.GetRandomBytes(16));
            ParseChallenge();
        }
    }
}
