/*
 * Abstraction for an incremental hash: reset, feed bytes, read the digest.
 */
using System;

namespace Rebex.Security.Cryptography;

internal interface IHashTransform : IDisposable
{
    void Reset();

    void Process(byte[] buffer, int offset, int count);

    byte[] GetHash();

    int HashSize { get; }
}
