namespace Rebex.Security.Certificates
{
    /// <summary>
    /// System certificate stores.
    /// </summary>
    public enum CertificateStoreName
    {
        Root,
        Disallowed,
    }

    /// <summary>
    /// Options of certificate store searches.
    /// </summary>
    public enum CertificateFindOptions
    {
        None = 0,
    }
}
