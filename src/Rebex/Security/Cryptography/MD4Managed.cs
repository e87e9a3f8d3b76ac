/*
 * Exposes MD4 through the .NET HashAlgorithm API by forwarding each hook to one MD4Transform:
 * Initialize resets it, HashCore feeds it bytes, and HashFinal pads the data and reads the 16-byte
 * result, which is also stored in HashValue.
 */
using System.Security.Cryptography;
using pelletro;

namespace Rebex.Security.Cryptography;

public class MD4Managed : HashAlgorithm
{
    private readonly MDTransformBase transform;

    internal IHashTransform GetTransform()
    {
        return transform;
    }

    public MD4Managed() : this(false)
    {
    }

    /// <summary>
    /// Unless skipFipsCheck is true, construction throws when the FIPS-only setting is on.
    /// </summary>
    internal MD4Managed(bool skipFipsCheck)
    {
        if (skipFipsCheck == false && CryptoHelper.UseFipsAlgorithmsOnly)
        {
            throw new CryptographicException("InvalidFipsAlgorithm");
        }

        HashSizeValue = 128;
        transform = new MD4Transform();
    }

    public override void Initialize()
    {
        transform.Reset();
    }

    protected override void HashCore(byte[] buffer, int offset, int count)
    {
        transform.Process(buffer, offset, count);
    }

    protected override byte[] HashFinal()
    {
        return HashValue = transform.GetHash();
    }
}
