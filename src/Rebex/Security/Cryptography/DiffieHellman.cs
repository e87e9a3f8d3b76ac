namespace Rebex.Security.Cryptography
{
    using System.Security.Cryptography;

    /// <summary>
    /// Base of the Diffie-Hellman key agreement implementations.
    /// </summary>
    public abstract class DiffieHellman : AsymmetricAlgorithm
    {
    }

    /// <summary>
    /// Diffie-Hellman key agreement computed in managed code.
    /// </summary>
    public class DiffieHellmanManaged : DiffieHellman
    {
    }
}
