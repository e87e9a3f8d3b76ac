/*
 * Derives key bytes from a password and salt with PBKDF2 (RFC 2898) over an HMAC, SHA-1 unless
 * another hash is chosen. ComputeBlock produces one HMAC-sized block per counter value. GetBytes
 * splices these blocks into requests of any length. Bytes left over from the last block are kept
 * in a buffer, so consecutive calls continue one output stream. Changing the salt or iteration
 * count, or calling Reset, clears that buffer and restarts the stream at block 1.
 */
using System;
using System.Security.Cryptography;

namespace Rebex.Security.Cryptography
{
  public partial class Rfc2898DeriveBytes : DeriveBytes
  {
    private KeyedHashAlgorithm hmac;
    private int blockSize;
    private int iterations;
    private byte[] salt;
    /// <summary>
    /// Counter of the next block to compute; it is 1 after a reset.
    /// </summary>
    private uint blockIndex;
    /// <summary>
    /// startIndex and endIndex bound the unread bytes left in buffer; when they are equal, nothing
    /// is held.
    /// </summary>
    private int startIndex;
    private int endIndex;
    private byte[] buffer;

    /// <summary>
    /// Uses 1000 iterations by default.
    /// </summary>
    public Rfc2898DeriveBytes(string password, int saltSize)
      : this(password, saltSize, 1000)
    {
    }

    public Rfc2898DeriveBytes(string password, byte[] salt)
      : this(password, salt, 1000)
    {
    }

    /// <summary>
    /// Uses HMAC with SHA-1.
    /// </summary>
    public Rfc2898DeriveBytes(string password, int saltSize, int iterations)
      : this(HashingAlgorithmId.SHA1, password, saltSize, iterations)
    {
    }

    /// <exception cref="T:System.ArgumentOutOfRangeException">
    ///           <paramref name="iterations" /> is less than 1.</exception>
    /// <exception cref="T:System.ArgumentNullException">
    ///           <paramref name="password" /> is <see langword="null" />.
    /// -or-
    /// <paramref name="salt" /> is <see langword="null" />.</exception>
    /// <exception cref="T:System.ArgumentException">
    ///           The length of <paramref name="salt" /> is less than 8.</exception>
    public Rfc2898DeriveBytes(byte[] password, byte[] salt, int iterations)
      : this(HashingAlgorithmId.SHA1, password, salt, iterations)
    {
    }

    internal Rfc2898DeriveBytes(HashingAlgorithmId hashingAlgorithmId, byte[] password, byte[] salt, int iterations)
    {
      if (password == null)
        throw new ArgumentNullException("password");
      // Both setters validate and call ResetState while blockSize is still zero, so the ResetState
      // at the end is what sizes the buffer.
      this.Salt = salt;
      this.IterationCount = iterations;
      IHashTransform transform = (IHashTransform) new HashingAlgorithm(hashingAlgorithmId).CreateTransform();
      this.hmac = new HMAC(transform, password);
      // HashSize is in bits, so SHA-1's 160 bits gives 20-byte blocks.
      this.blockSize = transform.HashSize / 8;
      this.ResetState();
    }

    private byte[] ComputeBlock()
    {
      byte[] hash = (byte[]) null;
      byte[] block = (byte[]) null;
      // The counter is appended as 4 big-endian bytes, for example block 1 becomes 00 00 00 01.
      byte[] bytes = BitConverter.GetBytes(this.blockIndex);
      if (BitConverter.IsLittleEndian)
      {
        Array.Reverse((Array) bytes, 0, bytes.Length);
      }
      // The first HMAC input is the salt followed by the counter.
      this.hmac.TransformBlock(this.salt, 0, this.salt.Length, this.salt, 0);
      this.hmac.TransformFinalBlock(bytes, 0, bytes.Length);
      hash = this.hmac.Hash;
      // Readies the HMAC for the ComputeHash calls that follow.
      this.hmac.Initialize();
      block = hash;
      // Each further round hashes the previous round's output and XORs it into block; with one
      // iteration, the block is just the first HMAC.
      for (int index1 = 2; index1 <= this.iterations; ++index1)
      {
        hash = this.hmac.ComputeHash(hash);
        for (int index2 = 0; index2 < this.blockSize; ++index2)
        {
          block[index2] = (byte) ((uint) block[index2] ^ (uint) hash[index2]);
        }
      }
      ++this.blockIndex;
      return block;
    }

    private void ResetState()
    {
      // Zeroes the old buffer so leftover derived bytes do not linger in the discarded array.
      if (this.buffer != null)
        Array.Clear((Array) this.buffer, 0, this.buffer.Length);
      this.buffer = new byte[this.blockSize];
      this.blockIndex = 1U;
      this.startIndex = 0;
      this.endIndex = 0;
    }

    /// <summary>
    /// The next GetBytes starts again from the first output byte.
    /// </summary>
    public override void Reset()
    {
      this.ResetState();
    }

    /// <exception cref="T:System.ArgumentOutOfRangeException">
    ///           <paramref name="cb" /> is less than 1.</exception>
    public override byte[] GetBytes(int cb)
    {
      if (cb <= 0)
              throw new ArgumentOutOfRangeException("cb");
      byte[] result = new byte[cb];
      int length = this.endIndex - this.startIndex;
      int sourceIndex = 0;
      if (length > 0)
      {
        // A request shorter than the leftover is served from the buffer alone.
        if (cb < length)
        {
          Array.Copy((Array) this.buffer, this.startIndex, (Array) result, 0, cb);
          this.startIndex += cb;
          return result;
        }
        // Otherwise the whole leftover goes first and the buffer is emptied.
        Array.Copy((Array) this.buffer, this.startIndex, (Array) result, 0, length);
        sourceIndex += length;
        this.startIndex = 0;
        this.endIndex = 0;
      }
      while (sourceIndex < cb)
      {
        byte[] array = this.ComputeBlock();
        length = cb - sourceIndex;
        // This is the last block needed, and its unused tail is kept. With 20-byte blocks,
        // GetBytes(30) takes 20 + 10 bytes and stores 10, giving endIndex 10; a later GetBytes(5)
        // then returns buffer[0..4] and sets startIndex to 5.
        if (length <= this.blockSize)
        {
          Array.Copy((Array) array, 0, (Array) result, sourceIndex, length);
          Array.Copy((Array) array, length, (Array) this.buffer, this.startIndex, this.blockSize - length);
          this.endIndex = this.endIndex + this.blockSize - length;
          return result;
        }
        Array.Copy((Array) array, 0, (Array) result, sourceIndex, this.blockSize);
        sourceIndex += this.blockSize;
      }
      return result;
    }

    /// <exception cref="T:System.ArgumentOutOfRangeException">
    ///           <paramref name="value" /> is less than 1.</exception>
    public int IterationCount
    {
      get
      {
        return this.iterations;
      }
      set
      {
        if (value <= 0)
                throw new ArgumentOutOfRangeException("value");
        // A new count changes every block, so the stream restarts.
        this.iterations = value;
        this.ResetState();
      }
    }

    /// <exception cref="T:System.ArgumentException">
    ///           The length of <paramref name="value" /> is less than 8.</exception>
    /// <exception cref="T:System.ArgumentNullException">
    ///           <paramref name="value" /> is <see langword="null" />.</exception>
    public byte[] Salt
    {
      get
      {
        // Returns a copy, so callers cannot alter the stored salt.
        return (byte[]) this.salt.Clone();
      }
      set
      {
        if (value == null)
          throw new ArgumentNullException("value");
        if (value.Length < 8)
          throw new ArgumentException("Salt needs to be at least 8 bytes long.", "value");
        this.salt = (byte[]) value.Clone();
        this.ResetState();
      }
    }
  }
}
