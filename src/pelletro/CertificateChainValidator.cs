/*
 * Validates a certificate chain, with the end-entity certificate at index 0 and an optional
 * self-issued root as the last element, and returns a ValidationResult holding the OR of all
 * ValidationStatus bits found. ValidateChain builds a new validator for each call. Validate first
 * checks the root's trust, then walks from the root toward index 0, running CheckCertificate on
 * each certificate against the one above it. Unless skipped, it then checks revocation through
 * OCSP and CRL lookups. Checks that call Stop clear continueValidation, which ends the chain walk
 * and the revocation loop. remainingPathLength is shared across certificates and is consumed in
 * root-to-leaf order, so the walk order must be kept.
 */
using System;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
using Rebex.Security.Certificates;
using Rebex;

namespace pelletro
{
  internal partial class CertificateChainValidator
  {
    /// <summary>
    /// Checked against the certificate's own RSA key in CheckSignature; a 512-bit key, for example,
    /// fails with SignatureNotValid and WeakAlgorithm and stops validation.
    /// </summary>
    private const int MinimumRsaKeySize = 1024;
    private const string KeyUsageOid = "2.5.29.15";
    private const string AuthorityKeyIdentifierOid = "2.5.29.35";
    private const string SubjectKeyIdentifierOid = "2.5.29.14";
    private const string BasicConstraintsOid = "2.5.29.19";
    private const string SubjectAlternativeNameOid = "2.5.29.17";
    private const string IssuerAlternativeNameOid = "2.5.29.18";
    private const string NameConstraintsOid = "2.5.29.30";
    private const string PolicyConstraintsOid = "2.5.29.36";
    private const string CertificatePoliciesOid = "2.5.29.32";
    private const string PolicyMappingsOid = "2.5.29.33";
    private const string IssuingDistributionPointOid = "2.5.29.28";
    private const string CrlReasonOid = "2.5.29.21";
    /// <summary>
    /// Selects the ValidationStatus bits that Validate treats as chain errors. If any selected bit
    /// is set after the chain walk, no revocation lookup is made and UnknownRev and OfflineRev are
    /// reported instead.
    /// </summary>
    private const long ChainErrorMask = -4398046576642L;

    private readonly CrlCertificateFileRepository crlContext;
    private readonly OcspCertificateFileRepository ocspContext;
    private readonly CertificateChain chain;
    private readonly Rebex.Security.Certificates.Certificate rootCertificate;
    private readonly CertificateValidationParameters parameters;
    private readonly ValidationOptions options;
    /// <summary>
    /// Chooses which certificates CheckRevocation visits: root and chain, chain without root, or
    /// only the end-entity certificate.
    /// </summary>
    private readonly RevocationCheckScope revocationScope;
    /// <summary>
    /// useOcsp and useCrl come from separate RevocationCheckModes bits, so one, both or neither
    /// source may be on. With neither, CheckCertificateRevocation accepts a root and gives
    /// UnknownRev, subject to tolerance, for every other certificate.
    /// </summary>
    private readonly bool useOcsp;
    private readonly bool useCrl;
    /// <summary>
    /// Optional extra store that CheckRootTrust searches after the store named Root; when null,
    /// only that store is searched.
    /// </summary>
    private readonly CertificateStore customRootStore;
    private readonly LibraryLog logger;
    /// <summary>
    /// Held in UTC. Every period, CRL and OCSP time comparison uses this instant, not the current
    /// clock.
    /// </summary>
    private readonly DateTime validationTime;
    /// <summary>
    /// How many more CA certificates may still appear below the current one. Validate sets it, each
    /// intermediate decrements it, and basic-constraint path length limits cap it in
    /// CheckBasicConstraints.
    /// </summary>
    private int remainingPathLength;
    /// <summary>
    /// Cleared by Stop. The loops in Validate and CheckRevocation test it before each certificate,
    /// so the first stopping failure ends the walk while the bits already gathered are kept.
    /// </summary>
    private bool continueValidation;
    /// <summary>
    /// Set by CheckRootTrust when the root's exact bytes are found in a store. CheckSignature reads
    /// it to skip verifying the root's self-signature on Windows.
    /// </summary>
    private bool rootInStore;

    /// <summary>
    /// A new instance is used for each call because remainingPathLength, continueValidation and
    /// rootInStore change during a run.
    /// </summary>
    public static ValidationResult ValidateChain(CertificateEngine engine, OcspCertificateFileRepository ocspContext, CrlCertificateFileRepository crlContext, CertificateChain chain, CertificateValidationParameters parameters, CertificateStore store) => new CertificateChainValidator(engine, ocspContext, crlContext, chain, parameters, store).Validate();

    private ValidationStatus Stop(ValidationStatus status)
    {
      // Returns the status unchanged, so callers can write status |= Stop(...) and both record the
      // failure and halt further certificates.
      this.continueValidation = false;
      return status;
    }

    private void Log(LogLevel level, string format, params object[] args)
    {
      LogHelper.WriteFormat(this.logger, level, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(48372), format, args);
    }

    private void LogCertificate(
      LogLevel level,
      string message,
      Rebex.Security.Certificates.Certificate certificate)
    {
      // The certificate's names, identifiers, serial number, dates and algorithms are read inside
      // a lambda given to LogHelper.WriteDeferred, not formatted before the call.
      LogHelper.WriteDeferred(this.logger, level, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(48372), () => TextHelper.Format(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(61974), message, certificate.GetSubject(), FormatBytes(certificate.GetSubjectKeyIdentifier()), certificate.GetIssuer(), FormatBytes(certificate.GetAuthorityKeyIdentifier()), FormatBytes(certificate.GetSerialNumber()), certificate.Thumbprint, certificate.GetEffectiveDate(), certificate.GetExpirationDate(), certificate.KeyAlgorithm, certificate.GetKeySize(), certificate.GetSignatureHashAlgorithm()));
    }

    private void LogCrl(
      LogLevel level,
      string message,
      CertificateRevocationList crl,
      string url)
    {
      LogHelper.WriteDeferred(this.logger, level, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(48372), () => TextHelper.Format(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(62350), message, url, crl.Issuer, FormatBytes(crl.GetAuthorityKeyIdentifier()), crl.ThisUpdate, crl.NextUpdate));
    }

    /// <summary>
    /// Non-empty data becomes hyphen-separated hex, so bytes 0x0A and 0xFF give "0A-FF". Null or
    /// empty arrays give a fixed placeholder string.
    /// </summary>
    private static string FormatBytes(byte[] data) => data == null || data.Length == 0 ? eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(58262) : BitConverter.ToString(data);

    private ValidationResult Validate()
    {
      this.continueValidation = true;
      ValidationStatus status = 0;
      ValidityPeriod rootPeriod = null;
      // When there is a self-issued root, it is not counted: a chain of leaf, intermediate and
      // root starts at 3. Without a root the value is Count + 1, so a two-element chain also
      // starts at 3.
      this.remainingPathLength = this.rootCertificate == null ? this.chain.Count + 1 : this.chain.Count;
      if (this.rootCertificate != null)
      {
        this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(58280), this.rootCertificate.GetSubject());
        // Root trust is checked first. Even when it calls Stop, the root's period and certificate
        // checks below still run, because they do not test continueValidation. The loop then
        // processes no further certificates.
        status |= this.CheckRootTrust();
        this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(58336), this.rootCertificate.GetSubject());
        this.LogCertificate(LogLevel.Verbose, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(58382), this.rootCertificate);
        status |= this.CheckValidityPeriod(this.rootCertificate, out rootPeriod);
        // The root is checked as its own issuer, and its period serves as both the certificate and
        // the issuer period. This lets CheckIssuerMatch and CheckSignature work on the
        // self-signature.
        status |= this.CheckCertificate(this.rootCertificate, this.rootCertificate, rootPeriod, rootPeriod, CertificatePosition.Root, status);
      }
      // The walk starts just below the root. For Count 3 with a root, index 1 is the intermediate
      // and index 0 the end entity. Without a root, it starts at the last element with a null
      // issuer, which CheckIssuerMatch and CheckSignature report as IncompleteChain.
      int index = this.rootCertificate != null ? this.chain.Count - 2 : this.chain.Count - 1;
      Rebex.Security.Certificates.Certificate issuer = this.rootCertificate;
      ValidityPeriod issuerPeriod = rootPeriod;
      while (index >= 0 && this.continueValidation)
      {
        Rebex.Security.Certificates.Certificate certificate = this.chain[index];
        this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(58416), certificate.GetSubject());
        this.LogCertificate(LogLevel.Verbose, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(58476), certificate);
        ValidityPeriod period;
        status |= this.CheckValidityPeriod(certificate, out period);
        // The accumulated status is passed in. A SignatureNotValid bit raised for any earlier
        // certificate therefore also makes CheckSignature skip the cryptographic check for this
        // one.
        status |= this.CheckCertificate(certificate, issuer, period, issuerPeriod, index == 0 ? CertificatePosition.EndEntity : CertificatePosition.Intermediate, status);
        this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(58524), certificate.GetSubject(), status);
        // Each certificate and its validity period become the issuer and issuerPeriod of the next
        // certificate toward index 0.
        issuer = certificate;
        issuerPeriod = period;
        --index;
      }
      if ((this.options & ValidationOptions.SkipRevocationCheck) == 0)
      {
        // No OCSP or CRL lookup is made when chain error bits are set or no root was found.
        // Revocation is then reported as unknown and offline.
        if ((status & (ValidationStatus) ChainErrorMask) != 0)
        {
          this.Log(LogLevel.Debug, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(58674));
          status |= ValidationStatus.UnknownRev | ValidationStatus.OfflineRev;
        }
        else if (this.rootCertificate == null)
        {
          this.Log(LogLevel.Debug, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(58816));
          status |= ValidationStatus.UnknownRev | ValidationStatus.OfflineRev;
        }
        else
        {
          status |= this.CheckRevocation();
        }
      }
      // The result is valid only when no bit at all is set. Failures suppressed by options were
      // never added, so they do not count; non-stopping bits such as WeakAlgorithm do count.
      return new ValidationResult(status == 0, (long) status, 0);
    }

    private ValidationStatus CheckRevocation()
    {
      this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(58952));
      ValidationStatus status = 0;
      // index starts at the last element. The first two scopes drop that element when it is the
      // root, because the root is either checked against itself just before or left out.
      int index = this.chain.Count - 1;
      Rebex.Security.Certificates.Certificate issuer = this.rootCertificate;
      switch (this.revocationScope)
      {
        case RevocationCheckScope.RootAndChain:
          status |= this.CheckCertificateRevocation(this.rootCertificate, this.rootCertificate, CertificatePosition.Root);
          if (object.ReferenceEquals(this.chain[index], this.rootCertificate))
            --index;
          break;
        case RevocationCheckScope.ChainWithoutRoot:
          if (object.ReferenceEquals(this.chain[index], this.rootCertificate))
            --index;
          break;
        case RevocationCheckScope.EndEntityOnly:
          // Only index 0 is checked, with chain[1] as its issuer when present. If the first
          // element is the root itself, there is no end entity to check, so index becomes -1 and
          // the loop does nothing.
          if (this.chain.Count == 0 || object.ReferenceEquals(this.chain[0], this.rootCertificate))
          {
            index = -1;
            break;
          }
          index = 0;
          if (this.chain.Count > 1)
            issuer = this.chain[1];
          break;
      }
      // Walks from just below the root down to index 0; each certificate's issuer is the one
      // checked before it, starting with the root.
      for (int i = index; i >= 0 && this.continueValidation; --i)
      {
        Rebex.Security.Certificates.Certificate certificate = this.chain[i];
        status |= this.CheckCertificateRevocation(certificate, issuer, i == 0 ? CertificatePosition.EndEntity : CertificatePosition.Intermediate);
        // A stop before reaching index 0 leaves lower certificates unchecked, so the revocation
        // state is also reported unknown and offline.
        if (!this.continueValidation && i > 0)
          status |= ValidationStatus.UnknownRev | ValidationStatus.OfflineRev;
        issuer = certificate;
      }
      return status;
    }

    private ValidationStatus ApplyRevocationTolerance(ValidationStatus status, CertificatePosition kind)
    {
      // A zero status needs no decision and is passed through.
      if (status == 0)
        return 0;
      // Revoked is never tolerated: it always stops validation, whatever the options.
      if ((status & ValidationStatus.Revoked) != 0)
        return this.Stop(status);
      int ignoreFlag;
      switch (kind)
      {
        case CertificatePosition.EndEntity:
          ignoreFlag = 256;
          break;
        case CertificatePosition.Intermediate:
          ignoreFlag = 1024;
          break;
        case CertificatePosition.Root:
          ignoreFlag = 2048;
          break;
        default:
          // Only the three positions used by this class are accepted; any other value throws.
          throw new ArgumentOutOfRangeException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(59012), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(59034));
      }
      // Any other non-zero status is dropped entirely when this position's option bit is set. For
      // example, UnknownRev for an end entity with bit 256 in options gives 0. Otherwise the
      // status is returned and validation stops.
      if (((int) this.options & ignoreFlag) != 0)
        return 0;
      return this.Stop(status);
    }

    private ValidationStatus CheckValidityPeriod(Rebex.Security.Certificates.Certificate certificate, out ValidityPeriod period)
    {
      period = null;
      // A null certificate gives no status and a null period.
      if (certificate == null)
        return 0;
      DateTime effectiveDate = jagkb.ToUtc(certificate.GetEffectiveDate());
      DateTime expirationDate = jagkb.ToUtc(certificate.GetExpirationDate());
      // Inverted dates leave period null, so CheckTimeValidity skips this certificate and also the
      // next one that receives it as issuerPeriod. TimeNotValid is returned without calling Stop.
      if (effectiveDate > expirationDate)
      {
        if ((this.options & ValidationOptions.IgnoreTimeNotValid) == 0)
          return ValidationStatus.TimeNotValid;
      }
      else
        period = new ValidityPeriod(effectiveDate, expirationDate);
      return 0;
    }

    private ValidationStatus CheckRootTrust()
    {
      byte[] rawCertData = this.rootCertificate.GetRawCertData();
      // Candidates are found by the root's issuer name, then compared byte for byte with the
      // root's raw encoding. A different certificate with the same name does not count as a match.
      Rebex.Security.Certificates.Certificate[] rootStoreCertificates = new CertificateStore(CertificateStoreName.Root).FindCertificates(this.rootCertificate.GetIssuer(), CertificateFindOptions.None);
      for (int index = 0; index < rootStoreCertificates.Length; ++index)
      {
        if (ByteArrayHelper.AreEqual(rootStoreCertificates[index].GetRawCertData(), rawCertData))
        {
          this.Log(LogLevel.Debug, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(59074));
          this.rootInStore = true;
          return 0;
        }
      }
      // The custom store is consulted only when the store named Root holds no exact match.
      if (this.customRootStore != null)
      {
        Rebex.Security.Certificates.Certificate[] customStoreCertificates = this.customRootStore.FindCertificates(this.rootCertificate.GetIssuer(), CertificateFindOptions.None);
        for (int index = 0; index < customStoreCertificates.Length; ++index)
        {
          if (ByteArrayHelper.AreEqual(customStoreCertificates[index].GetRawCertData(), rawCertData))
          {
            this.Log(LogLevel.Debug, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(59180));
            this.rootInStore = true;
            return 0;
          }
        }
      }
      this.Log(LogLevel.Debug, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(59284));
      // An unmatched root stops validation with RootNotTrusted unless AllowUnknownCa is set. In
      // that case rootInStore stays false, so CheckSignature verifies the root's signature.
      if ((this.options & ValidationOptions.AllowUnknownCa) == 0)
        return this.Stop(ValidationStatus.RootNotTrusted);
      return 0;
    }

    private ValidationStatus CheckDisallowed(
      Rebex.Security.Certificates.Certificate certificate,
      CertificatePosition kind)
    {
      byte[] rawCertData = certificate.GetRawCertData();
      // Uses the same issuer-name lookup and raw-byte comparison as CheckRootTrust, but against
      // the store named Disallowed. A match always stops validation, and no option suppresses it.
      Rebex.Security.Certificates.Certificate[] disallowedCertificates = new CertificateStore(CertificateStoreName.Disallowed).FindCertificates(certificate.GetIssuer(), CertificateFindOptions.None);
      for (int index = 0; index < disallowedCertificates.Length; ++index)
      {
        if (ByteArrayHelper.AreEqual(disallowedCertificates[index].GetRawCertData(), rawCertData))
        {
          // A distrusted root also carries RootNotTrusted, so callers see the root failure as well
          // as the explicit distrust.
          if (kind == CertificatePosition.Root)
            return this.Stop(ValidationStatus.RootNotTrusted | ValidationStatus.ExplicitDistrust | ValidationStatus.NotTrusted);
          return this.Stop(ValidationStatus.ExplicitDistrust | ValidationStatus.NotTrusted);
        }
      }
      return 0;
    }

    private ValidationStatus CheckCertificate(
      Rebex.Security.Certificates.Certificate certificate,
      Rebex.Security.Certificates.Certificate issuer,
      ValidityPeriod period,
      ValidityPeriod issuerPeriod,
      CertificatePosition kind,
      ValidationStatus status)
    {
      // Every check runs regardless of earlier results, even after Stop. Only CheckSignature
      // depends on order: it receives the status built so far and skips verification when
      // SignatureNotValid is already set.
      ParsedCertificate parsed = new ParsedCertificate(certificate.GetRawCertData());
      status |= this.CheckIssuerMatch(certificate, issuer);
      status |= this.CheckDisallowed(certificate, kind);
      status |= this.CheckCriticalExtensions(certificate);
      status |= this.CheckTimeValidity(period, issuerPeriod);
      status |= this.CheckKeyUsage(certificate, parsed, kind);
      status |= this.CheckBasicConstraints(certificate, parsed, kind);
      status |= this.CheckAdditionalConstraints(certificate, parsed, kind);
      status |= this.CheckSignature(certificate, parsed, issuer, kind, status);
      return status;
    }

    private ValidationStatus CheckCriticalExtensions(Rebex.Security.Certificates.Certificate certificate)
    {
      // Non-critical extensions are ignored. A critical one is accepted only if its OID is one of
      // six fixed values; the first other critical extension, including one with a null OID, stops
      // validation.
      foreach (CertificateExtension extension in certificate.Extensions)
      {
        if (!extension.Critical)
          continue;
        string oid = extension.Oid;
        if (oid != null && (oid == eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(45880) || oid == eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(45858) || oid == eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(45946) || oid == eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(45924) || oid == eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(45902) || oid == eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(59384)))
          continue;
        return this.Stop(ValidationStatus.UnknownCriticalExtension);
      }
      return 0;
    }

    private ValidationStatus CheckCertificateRevocation(
      Rebex.Security.Certificates.Certificate certificate,
      Rebex.Security.Certificates.Certificate issuer,
      CertificatePosition kind)
    {
      // When option bit 0x40000000 is set, the certificate is treated as not revoked and no lookup
      // is made.
      if (((int) this.options & 1073741824 /*0x40000000*/) != 0)
        return 0;
      this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(59494), certificate.GetSubject());
      // OCSP is tried first. CheckOcsp returns null when no location gave a Good or Revoked
      // answer, and CRL distribution points are then used.
      AuthorityInfoAccess accessInfo = this.useOcsp ? certificate.GetAuthorityInfoAccess() : null;
      if (accessInfo == null)
      {
        if (this.useOcsp)
          this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(59572), certificate.GetSubject());
        else
          this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(59632), certificate.GetSubject());
      }
      else
      {
        ValidationStatus? ocspStatus = this.CheckOcsp(accessInfo, certificate, issuer, kind);
        if (ocspStatus.HasValue)
          return ocspStatus.Value;
      }
      CrlDistributionPointCollection distributionPoints = this.useCrl ? certificate.GetCrlDistributionPoints() : null;
      if (distributionPoints == null)
      {
        if (this.useCrl)
          this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(59684), certificate.GetSubject());
        else
          this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(59742), certificate.GetSubject());
        // Without CRL distribution points, a root is accepted. Other positions get UnknownRev,
        // plus OfflineRev when the certificate had authority information access data;
        // ApplyRevocationTolerance decides whether that stops validation.
        if (kind == CertificatePosition.Root)
          return 0;
        if (accessInfo != null)
          return this.ApplyRevocationTolerance(ValidationStatus.UnknownRev | ValidationStatus.OfflineRev, kind);
        return this.ApplyRevocationTolerance(ValidationStatus.UnknownRev, kind);
      }
      return this.CheckCrl(distributionPoints, certificate, issuer, kind);
    }

    private ValidationStatus? CheckOcsp(
      AuthorityInfoAccess accessInfo,
      Rebex.Security.Certificates.Certificate certificate,
      Rebex.Security.Certificates.Certificate issuer,
      CertificatePosition kind)
    {
      bool cacheOnly = (this.options & ValidationOptions.UseCacheOnly) != 0;
      foreach (AccessDescriptionEntry location in accessInfo)
      {
        // Only OCSP entries whose URL starts with a fixed prefix, compared case-insensitively, are
        // queried; all other entries are skipped.
        if (location.Method != AccessMethodKind.Ocsp || location.Url == null || !location.Url.StartsWith(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(59792), StringComparison.OrdinalIgnoreCase))
          continue;
        byte[] serialNumber = certificate.GetSerialNumber();
        // Each request gets a fresh 16-byte random nonce and is built from the serial number, the
        // issuer and HashingAlgorithmId.SHA1.
        byte[] nonce = CryptoHelper.GetRandomBytes(16);
        OcspRequestMessage request = TimestampUtil.CreateRequestInfo(serialNumber, issuer, HashingAlgorithmId.SHA1, nonce);
        bool cached;
        OcspReply response = TimestampUtil.RequestTimestamp(this.ocspContext, location.Url, request, cacheOnly, this.logger, out cached);
        // A missing reply, a non-zero reply status or a reply without response entries moves on to
        // the next location.
        if (response == null || response.Status != 0 || response.ResponseData == null || response.ResponseData.Responses == null)
          continue;
        // The nonce is checked only for replies that were not cached, since a cached reply cannot
        // carry the nonce just generated.
        if (!cached && !TimestampUtil.CheckSessionId(response, nonce))
        {
          this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(59810), certificate.GetSubject(), location.Url);
          continue;
        }
        // The entry matching this certificate's serial number is picked from the reply; without
        // one, the next location is tried.
        OcspSingleResponse singleResponse = TimestampUtil.FindSignerInfo(response, serialNumber);
        if (singleResponse == null)
        {
          this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(59942), certificate.GetSubject(), location.Url);
          continue;
        }
        this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(60114), certificate.GetSubject(), location.Url);
        // The reply's own check against the issuer becomes the base status, to which Revoked may
        // be added below.
        ValidationStatus status = TimestampUtil.ValidateTimestamper(response, issuer, this.logger);
        this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(60196), certificate.GetSubject(), location.Url, status);
        switch (this.GetOcspStatus(singleResponse))
        {
          case OcspCertStatusCode.Good:
            this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(60330), certificate.GetSubject(), location.Url);
            break;
          case OcspCertStatusCode.Revoked:
            status |= this.Stop(ValidationStatus.Revoked);
            this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(60434), certificate.GetSubject(), location.Url);
            break;
          case OcspCertStatusCode.Unknown:
            this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(60530), certificate.GetSubject(), location.Url);
            // This continue applies to the foreach. An Unknown or unrecognised answer therefore
            // discards this reply's status and tries the next location.
            continue;
          default:
            this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(60638), certificate.GetSubject(), location.Url);
            continue;
        }
        // Only a Good or Revoked answer ends the search. A Good answer from a reply that checked
        // out gives 0.
        return this.ApplyRevocationTolerance(status, kind);
      }
      // Null, rather than a status, tells CheckCertificateRevocation to fall back to CRLs.
      return null;
    }

    private ValidationStatus CheckCrl(
      CrlDistributionPointCollection distributionPoints,
      Rebex.Security.Certificates.Certificate certificate,
      Rebex.Security.Certificates.Certificate issuer,
      CertificatePosition kind)
    {
      bool found = false;
      bool cacheOnly = (this.options & ValidationOptions.UseCacheOnly) != 0;
      foreach (CrlDistributionPoint point in distributionPoints)
      {
        // Points whose URL lacks the fixed prefix are skipped. For a root, such a point with a
        // non-null jgoyq still counts as found, so the method can end with 0 instead of
        // UnknownRev.
        if (point.Url == null || !point.Url.StartsWith(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(59792), StringComparison.OrdinalIgnoreCase))
        {
          if (kind == CertificatePosition.Root && point.jgoyq != null)
            found = true;
          continue;
        }
        found = true;
        CertificateRevocationList crl = CrlHelper.GetCrl(this.crlContext, point.Url, cacheOnly, this.logger);
        // A CRL that cannot be obtained is either tolerated, which moves on to the next point, or
        // returned as unknown and offline.
        if (crl == null)
        {
          ValidationStatus offlineStatus = this.ApplyRevocationTolerance(ValidationStatus.UnknownRev | ValidationStatus.OfflineRev, kind);
          if (offlineStatus == 0)
            continue;
          return offlineStatus;
        }
        CrlIssuingDistributionPoint distributionInfo = crl.GetIssuingDistributionPoint();
        // When the CRL's issuing distribution point names a URL other than the one it was fetched
        // from, the result is unknown and malformed. If that is tolerated, the CRL is still used.
        if (distributionInfo != null && distributionInfo.DistributionPoint != null && !distributionInfo.DistributionPoint.Url.Equals(point.Url))
        {
          ValidationStatus mismatchStatus = this.ApplyRevocationTolerance(ValidationStatus.UnknownRev | ValidationStatus.Malformed, kind);
          if (mismatchStatus != 0)
            return mismatchStatus;
        }
        this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(60750), certificate.GetSubject(), point.Url);
        this.LogCrl(LogLevel.Verbose, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(60812), crl, point.Url);
        // Any Stop called inside CheckCrlValidity leaves continueValidation cleared, even when
        // ApplyRevocationTolerance below returns 0.
        ValidationStatus status = this.CheckCrlValidity(certificate, issuer, crl);
        this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(60844), certificate.GetSubject(), point.Url, status);
        this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(60956), certificate.GetSubject(), point.Url);
        if (this.IsRevoked(certificate, crl))
        {
          status |= this.Stop(ValidationStatus.Revoked);
          this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(61066), certificate.GetSubject(), point.Url);
        }
        else
          this.Log(LogLevel.Info, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(61160), certificate.GetSubject(), point.Url);
        // Tolerance covers everything gathered here. With the position's option bit set, even CRL
        // signature or usage errors are dropped, unless Revoked is present.
        status = this.ApplyRevocationTolerance(status, kind);
        if (status != 0)
          return status;
        // A CRL without an issuing distribution point, or one whose OnlySomeReasons is 0, ends the
        // search with 0. Otherwise the next point is consulted as well.
        if (distributionInfo == null || distributionInfo.OnlySomeReasons == 0)
          return status;
      }
      // When no point was usable at all, UnknownRev is returned directly, without
      // ApplyRevocationTolerance or Stop.
      if (found)
        return 0;
      return ValidationStatus.UnknownRev;
    }

    private ValidationStatus CheckCrlValidity(
      Rebex.Security.Certificates.Certificate certificate,
      Rebex.Security.Certificates.Certificate issuer,
      CertificateRevocationList crl)
    {
      ValidationStatus status = 0;
      // The CRL is checked against the issuer at validationTime. IssuerMismatch and
      // SignatureNotValid both map to SignatureNotValid, and the CRL's TimeNotValid maps to
      // OfflineRev unless IgnoreTimeNotValid is set.
      CertificateRevocationListStatus crlStatus = crl.CheckValidity(issuer, this.validationTime, false, this.logger);
      if (crlStatus != CertificateRevocationListStatus.Valid)
      {
        if ((crlStatus & CertificateRevocationListStatus.WrongIssuerUsage) != 0 && (this.options & ValidationOptions.IgnoreWrongUsage) == 0)
          status |= ValidationStatus.WrongUsage;
        if ((crlStatus & CertificateRevocationListStatus.TimeNotValid) != 0 && (this.options & ValidationOptions.IgnoreTimeNotValid) == 0)
          status |= ValidationStatus.OfflineRev;
        if ((crlStatus & CertificateRevocationListStatus.UnknownCriticalExtension) != 0)
          status |= ValidationStatus.UnknownCriticalExtension;
        if ((crlStatus & CertificateRevocationListStatus.IssuerMismatch) != 0)
          status |= ValidationStatus.SignatureNotValid;
        if ((crlStatus & CertificateRevocationListStatus.SignatureNotValid) != 0)
          status |= ValidationStatus.SignatureNotValid;
        if ((crlStatus & CertificateRevocationListStatus.Malformed) != 0)
          status |= ValidationStatus.Malformed;
        // Any mapped bit stops validation and adds UnknownRev. If options suppress every flag,
        // status stays 0 and the CRL is still used.
        if (status != 0)
          return this.Stop(status | ValidationStatus.UnknownRev);
      }
      // Unless IgnoreInvalidBasicConstraints is set, CoversCertificateKind must hold for this
      // certificate; otherwise the CRL gives UnknownRev with InvalidBasicConstraints and
      // validation stops.
      if ((this.options & ValidationOptions.IgnoreInvalidBasicConstraints) == 0 && !crl.CoversCertificateKind(certificate))
        return this.Stop(status | ValidationStatus.UnknownRev | ValidationStatus.InvalidBasicConstraints);
      return status;
    }

    private bool IsRevoked(
      Rebex.Security.Certificates.Certificate certificate,
      CertificateRevocationList crl)
    {
      RevokedCertificate revokedCertificate = crl.FindRevokedCertificate(certificate);
      // An entry counts only if its revocation date is at or before validationTime and its reason
      // is not RemoveFromCrl. An entry dated after the validation instant leaves the certificate
      // not revoked.
      return revokedCertificate != null && jagkb.ToUtc(revokedCertificate.RevocationDate) <= jagkb.ToUtc(this.validationTime) && revokedCertificate.GetRevocationReason() != RevocationReason.RemoveFromCrl;
    }

    private OcspCertStatusCode GetOcspStatus(OcspSingleResponse singleResponse)
    {
      if (singleResponse.Status.Code == OcspCertStatusCode.Revoked && singleResponse.Status.Revocation != null)
      {
        DateTime now = jagkb.ToUtc(this.validationTime);
        DateTime thisUpdate = jagkb.ToUtc(singleResponse.ThisUpdate);
        DateTime revocationTime = jagkb.ToUtc(singleResponse.Status.Revocation.RevocationTime);
        // A Revoked answer becomes Good when validationTime is before the revocation time and that
        // time is more than a minute before thisUpdate. With thisUpdate at 12:00, revocation at
        // 11:00 and validation at 10:00, the answer is Good; with revocation at 11:59:30, it stays
        // Revoked.
        if (now < revocationTime && revocationTime < thisUpdate.AddMinutes(-1.0))
          return OcspCertStatusCode.Good;
      }
      return singleResponse.Status.Code;
    }

    private ValidationStatus CheckAdditionalConstraints(
      Rebex.Security.Certificates.Certificate certificate,
      ParsedCertificate parsed,
      CertificatePosition kind)
    {
      return 0;
    }

    private ValidationStatus CheckKeyUsage(
      Rebex.Security.Certificates.Certificate certificate,
      ParsedCertificate parsed,
      CertificatePosition kind)
    {
      // End-entity key usage is not checked here. Every CA position, the root included, must be
      // allowed to sign certificates.
      if (kind == CertificatePosition.EndEntity)
        return 0;
      ValidationStatus status = 0;
      CertificateExtension keyUsageExtension = parsed.Extensions[eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(45946)];
      KeyUses intendedUsage = certificate.GetIntendedUsage();
      bool canSignCertificates = (intendedUsage & KeyUses.KeyCertSign) != 0;
      // An extension that has a value but yields no usage flags adds InvalidExtension without
      // stopping.
      if (keyUsageExtension != null && keyUsageExtension.Value != null && intendedUsage == 0)
        status |= ValidationStatus.InvalidExtension;
      if (!canSignCertificates && (this.options & ValidationOptions.IgnoreWrongUsage) == 0)
        status |= this.Stop(ValidationStatus.WrongUsage);
      return status;
    }

    private ValidationStatus CheckBasicConstraints(
      Rebex.Security.Certificates.Certificate certificate,
      ParsedCertificate parsed,
      CertificatePosition kind)
    {
      if (kind == CertificatePosition.EndEntity)
        return 0;
      ValidationStatus status = 0;
      if (kind != CertificatePosition.Root)
      {
        // Each intermediate consumes one step of remainingPathLength. With a root limit of 0 and
        // one intermediate, the intermediate sees 0 and fails with PathTooLong, and the value then
        // drops to -1.
        if (this.remainingPathLength <= 0 && (this.options & ValidationOptions.IgnoreInvalidBasicConstraints) == 0)
          status |= this.Stop(ValidationStatus.PathTooLong);
        --this.remainingPathLength;
      }
      // Certificates whose parsed.GetVersion() is below 2, and those without the extension looked
      // up in parsed.Extensions, skip the checks below; only the path length step above applies to
      // them.
      if (parsed.GetVersion() < 2)
        return status;
      CertificateExtension basicConstraintsExtension = parsed.Extensions[eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(45924)];
      if (basicConstraintsExtension == null)
        return status;
      CertificateBasicConstraints basicConstraints = certificate.GetBasicConstraints();
      // The limit can only shrink. A root with limit 1 in a three-element chain leaves min(1, 3) =
      // 1; the intermediate then passes and decrements it to 0.
      this.remainingPathLength = Math.Min(basicConstraints.PathLengthLimit, this.remainingPathLength);
      // Only intermediates must mark the extension critical, so a root with a non-critical one
      // passes. Every CA position must have IsCertificateAuthority set unless
      // IgnoreInvalidBasicConstraints is set.
      if (!basicConstraintsExtension.Critical && (this.options & ValidationOptions.IgnoreInvalidBasicConstraints) == 0 && kind == CertificatePosition.Intermediate)
        status |= this.Stop(ValidationStatus.InvalidBasicConstraints);
      if (!basicConstraints.IsCertificateAuthority && (this.options & ValidationOptions.IgnoreInvalidBasicConstraints) == 0)
        status |= this.Stop(ValidationStatus.InvalidBasicConstraints);
      return status;
    }

    private ValidationStatus CheckSignature(
      Rebex.Security.Certificates.Certificate certificate,
      ParsedCertificate parsed,
      Rebex.Security.Certificates.Certificate issuer,
      CertificatePosition kind,
      ValidationStatus status)
    {
      // The key size tested is the certificate's own, not the issuer's. Setting SignatureNotValid
      // here also disables verification below.
      if (certificate.KeyAlgorithm == KeyAlgorithm.RSA && certificate.GetKeySize() < MinimumRsaKeySize)
        status |= this.Stop(ValidationStatus.SignatureNotValid | ValidationStatus.WeakAlgorithm);
      bool verify = (status & ValidationStatus.SignatureNotValid) == 0;
      switch (certificate.GetSignatureHashAlgorithm())
      {
        case SignatureHashAlgorithm.MD5:
          // MD5 adds WeakAlgorithm without stopping and without disabling verification; the root
          // is exempt.
          if (kind != CertificatePosition.Root)
            status |= ValidationStatus.WeakAlgorithm;
          break;
        case SignatureHashAlgorithm.SHA1:
        case SignatureHashAlgorithm.SHA224:
        case SignatureHashAlgorithm.SHA256:
        case SignatureHashAlgorithm.SHA384:
        case SignatureHashAlgorithm.SHA512:
          break;
        default:
          this.Log(LogLevel.Error, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(61262), certificate.GetSignatureAlgorithm().Oid.Value);
          verify = false;
          status |= this.Stop(ValidationStatus.UnsupportedSignatureAlgorithm);
          break;
      }
      // Without an issuer nothing can be verified, so IncompleteChain is added and returned.
      if (issuer == null)
        return status | ValidationStatus.IncompleteChain;
      bool supported;
      switch (issuer.KeyAlgorithm)
      {
        case KeyAlgorithm.RSA:
        case KeyAlgorithm.DSA:
          supported = true;
          break;
        case KeyAlgorithm.ECDsa:
          // ECDsa issuers count as supported only if AsymmetricKeyAlgorithm supports the curve of
          // the issuer's key.
          supported = AsymmetricKeyAlgorithm.IsSupported(AsymmetricKeyAlgorithmId.ECDsa, issuer.GetKeyCurveOid(), 0);
          break;
        default:
          supported = false;
          break;
      }
      if (!supported)
      {
        this.Log(LogLevel.Error, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(61422), issuer.GetPublicKeyAlgorithm().Oid.Value);
        verify = false;
        status |= this.Stop(ValidationStatus.UnsupportedSignatureAlgorithm);
      }
      // On Windows, a root that CheckRootTrust found in a store is not verified against itself.
      if (jagkb.IsWindows && kind == CertificatePosition.Root && this.rootInStore)
      {
        this.Log(LogLevel.Debug, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(61570));
        verify = false;
      }
      if (!verify)
        return status;
      this.Log(LogLevel.Debug, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(61652));
      // The signature is verified with the issuer's key through the parsed encoding; a mismatch
      // stops validation.
      if (!parsed.IsSignedBy(issuer))
      {
        this.Log(LogLevel.Error, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(61720));
        status |= this.Stop(ValidationStatus.SignatureNotValid);
      }
      else
        this.Log(LogLevel.Debug, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(61794));
      return status;
    }

    private ValidationStatus CheckTimeValidity(ValidityPeriod period, ValidityPeriod issuerPeriod)
    {
      ValidationStatus status = 0;
      // Both periods must be present, but only the certificate's own period is tested, inclusive
      // at both ends. Failure adds TimeNotValid without stopping.
      if (period == null || issuerPeriod == null)
        return 0;
      if ((this.options & ValidationOptions.IgnoreTimeNotValid) == 0 && !period.Contains(this.validationTime))
        status |= ValidationStatus.TimeNotValid;
      return status;
    }

    internal ValidationStatus CheckIssuerMatch(Rebex.Security.Certificates.Certificate certificate, Rebex.Security.Certificates.Certificate issuer)
    {
      // A missing issuer adds IncompleteChain without stopping. IgnoreInvalidChain skips both
      // comparisons below.
      if (issuer == null)
        return ValidationStatus.IncompleteChain;
      if ((this.options & ValidationOptions.IgnoreInvalidChain) != 0)
        return 0;
      byte[] authorityKeyIdentifier = certificate.GetAuthorityKeyIdentifier();
      byte[] subjectKeyIdentifier = issuer.GetSubjectKeyIdentifier();
      // When both the authority key identifier and the issuer's subject key identifier exist, they
      // must be byte-equal and names are not compared. Otherwise the certificate's issuer name
      // must equal the issuer's subject name.
      if (authorityKeyIdentifier != null && subjectKeyIdentifier != null)
      {
        if (!ByteArrayHelper.AreEqual(authorityKeyIdentifier, subjectKeyIdentifier))
          return this.Stop(ValidationStatus.InvalidChain);
        return 0;
      }
      if (!certificate.GetIssuer().Equals(issuer.GetSubject()))
        return this.Stop(ValidationStatus.InvalidChain);
      return 0;
    }

    /// <summary>
    /// Closed interval, so Contains is true exactly at start and at end.
    /// </summary>
    private class ValidityPeriod
    {
      private DateTime start;
      private DateTime end;

      public ValidityPeriod(DateTime start, DateTime end)
      {
        // Start after end is rejected, so every instance holds start <= end.
        if (start > end)
          throw new ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(61860));
        this.start = start;
        this.end = end;
      }

      public bool Contains(DateTime time) => this.start <= time && time <= this.end;
    }

    /// <summary>
    /// The root is the chain's last certificate when that one is self-issued.
    /// </summary>
    private CertificateChainValidator(CertificateEngine engine, OcspCertificateFileRepository ocspContext, CrlCertificateFileRepository crlContext, CertificateChain chain, CertificateValidationParameters parameters, CertificateStore store)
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
      // The logger is fixed to LibraryLog.Null; no logger is taken from the arguments.
      this.logger = LibraryLog.Null;
      // Converted once, so every later comparison uses the same UTC instant.
      this.validationTime = jagkb.ToUtc(parameters.ValidationTime);
      // Root detection compares only the last element's issuer and subject names. An empty chain,
      // or a last element whose names differ, leaves rootCertificate null; Validate then skips
      // root trust and reports revocation as unknown.
      if (chain.Count > 0)
      {
        Rebex.Security.Certificates.Certificate last = chain[chain.Count - 1];
        if (last.GetIssuer().Equals(last.GetSubject()))
          this.rootCertificate = last;
      }
    }
  }
}
