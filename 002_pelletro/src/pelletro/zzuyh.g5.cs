namespace pelletro
{
  using Rebex.Security.Certificates;

  internal partial class zzuyh
  {
    /// <summary>
    /// The root is the chain's last certificate when that one is self-issued.
    /// </summary>
    private zzuyh(CertificateEngine engine, lfiko ocspContext, vhhqd crlContext, CertificateChain chain, CertificateValidationParameters parameters, CertificateStore store)
    {
      this.ocspContext = ocspContext;
      this.crlContext = crlContext;
      this.chain = chain;
      this.parameters = parameters;
      this.options = parameters.Options;
      this.revocationScope = parameters.RevocationScope;
      this.useOcsp = (parameters.RevocationCheckModes & RevocationCheckModes.Ocsp) != 0;
      this.useCrl = (parameters.RevocationCheckModes & RevocationCheckModes.Crl) != 0;
      this.customRootStore = store;
      this.logger = sjfcc.tadxb;
      this.validationTime = jagkb.gpxia(parameters.ValidationTime);
      if (chain.Count > 0)
      {
        Rebex.Security.Certificates.Certificate last = chain[chain.Count - 1];
        if (last.GetIssuer().Equals(last.GetSubject()))
          this.rootCertificate = last;
      }
    }
  }
}
