/*
 * Produces a 36-byte digest made of the MD5 hash followed by the SHA-1 hash of the same input,
 * feeding every chunk to both inner algorithms side by side.
 */
using System;
using System.Security.Cryptography;
namespace Rebex.Security.Cryptography;

public class MD5SHA1 : HashAlgorithm
{
    private HashAlgorithm md5;

    private HashAlgorithm sha1;

    public MD5SHA1()
    {
        HashSizeValue = 288; //; it means 36 * 8
        md5 = HashingAlgorithm.CreateHashAlgorithm(HashingAlgorithmId.MD5, true); //; use MD5
        sha1 = HashingAlgorithm.CreateHashAlgorithm(HashingAlgorithmId.SHA1, false); //; use SHA1
    }

    public static new MD5SHA1 Create()
    {
        return new MD5SHA1();
    }

    public override void Initialize()
    {
        md5.Initialize();
        sha1.Initialize();
    }

    protected override void HashCore(byte[] array, int ibStart, int cbSize)
    {
        // The input array is passed again as the output buffer at the same offset, so no extra
        // array is allocated, and both inner hashes see the same bytes in the same order.
        md5.TransformBlock(array, ibStart, cbSize, array, ibStart);
        sha1.TransformBlock(array, ibStart, cbSize, array, ibStart);
    }

    public HashAlgorithm MD5
    {
        get
        {
            return md5;
        }
    }

    public HashAlgorithm SHA1
    {
        get
        {
            return sha1;
        }
    }

    protected override byte[] HashFinal()
    {
        byte[] array = new byte[36];
        // Empty final blocks finish each inner hash. The 16 bytes of md5.Hash then fill indexes 0
        // to 15, and the 20 bytes of sha1.Hash fill 16 to 35.
        md5.TransformFinalBlock(array, 0, 0);
        sha1.TransformFinalBlock(array, 0, 0);
        Array.Copy(md5.Hash, 0, array, 0, 16);
        Array.Copy(sha1.Hash, 0, array, 16, 20);
        return array;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            md5.Clear();
            sha1.Clear();
        }
    }
}
