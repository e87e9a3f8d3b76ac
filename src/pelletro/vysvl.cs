namespace pelletro
{
    using System.Security.Cryptography;

    /// <summary>
    /// Thrown for a distinguished name that cannot be parsed.
    /// </summary>
    internal class vysvl : CryptographicException
    {
        public vysvl(string message)
            : base(message)
        {
        }
    }
}
