namespace Rebex.Security.Cryptography.Pkcs
{
    /// <summary>
    /// Base of the PKCS structures.
    /// </summary>
    public abstract class PkcsBase
    {
    }
}
