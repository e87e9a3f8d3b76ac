/*
 * Shared engine for the MD4 and MD5 transforms: it keeps the four chaining words, collects input
 * into 64-byte blocks, counts message bits and adds the final padding. Subclasses only supply
 * ProcessBlock. GetHash alters the buffer and state, so Reset must run before the transform is
 * reused.
 */
using System;
using Rebex.Security.Cryptography;

namespace pelletro;

internal abstract class MDTransformBase : IHashTransform
{
    protected uint stateA;

    protected uint stateB;

    protected uint stateC;

    protected uint stateD;

    protected uint[] words;

    protected byte[] block;

    protected int blockLength;

    protected long bitCount;

    public MDTransformBase()
    {
        words = new uint[16];
        block = new byte[64];
        Reset();
    }

    public void Reset()
    {
        stateA = 1732584193u;
        stateB = 4023233417u;
        stateC = 2562383102u;
        stateD = 271733878u;
        blockLength = 0;
        bitCount = 0L;
    }

    public void Process(byte[] buffer, int offset, int count)
    {
        if (count == 0)
        {
            return;
        }

        bitCount += (long)count << 3;

        // A partial block is filled first. For example, with blockLength 60 and count 10, 4 bytes
        // complete and hash the block and 6 bytes are left for the steps below.
        if (blockLength > 0)
        {
            int free = block.Length - blockLength;
            if (count < free)
            {
                Array.Copy(buffer, offset, block, blockLength, count);
                blockLength += count;
                return;
            }

            Array.Copy(buffer, offset, block, blockLength, free);
            offset += free;
            count -= free;
            ProcessBlock(block, 0);
            blockLength = 0;
        }

        // Whole blocks are hashed directly from the caller's buffer instead of going through
        // block.
        while (count >= block.Length)
        {
            ProcessBlock(buffer, offset);
            offset += block.Length;
            count -= block.Length;
        }

        if (count > 0)
        {
            Array.Copy(buffer, offset, block, 0, count);
            blockLength += count;
        }
    }

    public byte[] GetHash()
    {
        // After Process, blockLength is at most 63 because full blocks are hashed at once, so the
        // 0x80 byte always fits.
        block[blockLength++] = 128;

        // The bit length takes bytes 56 to 63. With 56 or more message bytes buffered there is no
        // room for it, so a zero-padded extra block is hashed first.
        if (blockLength > 56)
        {
            Array.Clear(block, blockLength, block.Length - blockLength);
            ProcessBlock(block, 0);
            Array.Clear(block, 0, 56);
        }
        else if (blockLength < 56)
        {
            Array.Clear(block, blockLength, 56 - blockLength);
        }

        // For example, 3 message bytes give bitCount 24, written as the bytes 24, 0, 0, 0 followed
        // by four zero bytes.
        WriteUInt32(block, 56, (uint)bitCount);
        WriteUInt32(block, 60, (uint)(bitCount >> 32));
        ProcessBlock(block, 0);

        byte[] hash = new byte[16];
        WriteUInt32(hash, 0, stateA);
        WriteUInt32(hash, 4, stateB);
        WriteUInt32(hash, 8, stateC);
        WriteUInt32(hash, 12, stateD);
        return hash;
    }

    protected static void WriteUInt32(byte[] buffer, int offset, uint value)
    {
        buffer[offset] = (byte)value;
        buffer[offset + 1] = (byte)(value >> 8);
        buffer[offset + 2] = (byte)(value >> 16);
        buffer[offset + 3] = (byte)(value >> 24);
    }

    protected static uint ReadUInt32(byte[] buffer, int offset)
    {
        if (BitConverter.IsLittleEndian)
        {
            return BitConverter.ToUInt32(buffer, offset);
        }

        return (uint)(buffer[offset] | (buffer[offset + 1] << 8) | (buffer[offset + 2] << 16) | (buffer[offset + 3] << 24));
    }

    public static uint RotateLeft(uint value, int bits)
    {
        return (value << bits) | (value >> 32 - bits);
    }

    public int HashSize
    {
        get
        {
            return 128;
        }
    }

    public void Dispose()
    {
        Reset();
    }

    protected abstract void ProcessBlock(byte[] buffer, int offset);
}
