#region Using directives

using System;
using System.IO;
using System.Collections.Generic;
using Rebex.Security.Cryptography;
using Rebex.Net;

#endregion

namespace Rebex.IO
{
	/// <summary>
	/// Represents checksum of some data.
	/// </summary>
	/// <seealso cref="ChecksumAlgorithm"/>
	/// <seealso cref="HashingAlgorithm"/>
	public struct Checksum : IComparable
	{
		private readonly ChecksumAlgorithm algorithm;
		private readonly byte[] value;
		private string valueStringCache;

		/// <summary>
		/// Gets the <see cref="ChecksumAlgorithm"/> of this checksum.
		/// </summary>
		/// <value> A <see cref="ChecksumAlgorithm"/> of this checksum.</value>
		public ChecksumAlgorithm Algorithm => algorithm;

		/// <summary>
		/// Returns binary form of this checksum.
		/// </summary>
		/// <returns>Binary array containing this Checksum.</returns>
		public byte[] GetBytes()
		{
			// A copy is returned so callers cannot change this checksum's bytes.
			return (byte[])value.Clone();
		}

		/// <summary>
		/// Gets the hexadecimal representation of Checksum.
		/// </summary>
		/// <value> A Checksum in a hexadecimal format.</value>
		public string Value => ToString();

		/// <summary>
		/// Initializes new instance of Checksum. 
		/// </summary>
		public Checksum(ChecksumAlgorithm algorithm, byte[] checksum)
		{
			if (!algorithm.IsDefined()) throw Exc.InvalidEnumArgument(nameof(algorithm), (int)algorithm, typeof(ChecksumAlgorithm));
			this.algorithm = algorithm;
			this.value = checksum;
			this.valueStringCache = null;
		}

		/// <summary>
		/// Performs an implicit conversion of Checksum into String.
		/// </summary>
		/// <param name="checksum"></param>
		/// <returns>A string representing the checksum value.</returns>
		public static implicit operator String(Checksum checksum)
		{
			return checksum.ToString();
		}

		/// <summary>
		/// Compares this instance to a specified object.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns>A signed number indicating the relative values of the instance and the object.</returns>
		public int CompareTo(object obj)
		{
			// Any non-Checksum, including null, sorts before this instance.
			if (obj == null || !(obj is Checksum)) return 1;
			Checksum other = (Checksum)obj;
			int result;

			result = algorithm.CompareTo(other.algorithm);
			if (result != 0) return result;

			byte[] rvalue = other.value;
			// Checksums of different lengths are ordered by length before their bytes are
			// compared.
			result = this.value.Length.CompareTo(rvalue.Length);
			if (result != 0) return result;

			for (int i = 0; i < this.value.Length; i++)
			{
				result = this.value[i].CompareTo(rvalue[i]);
				if (result != 0) return result;
			}

			return result;
		}

		/// <summary>
		/// Returns a flag that indicates whether the object is equal to the specified obj. 
		/// </summary>
		/// <param name="obj"></param>
		public override bool Equals(object obj)
		{
			return (CompareTo(obj) == 0);
		}

		/// <summary>
		/// Returns a hash code for this instance. 
		/// </summary>
		/// <returns>A 32-bit signed hash code calculated from the value of the checksum.</returns>
		public override int GetHashCode()
		{
			uint h1 = 0;
			for (uint i = 0; i < (uint)value.Length; i++)
			{
				// Rotates the running value left by one bit before mixing in each byte, so byte
				// order affects the hash.
				h1 = value[i] ^ ((h1 << 1) | ((h1) >> 31));
			}
			return (int)h1;
		}

		/// <summary>
		/// Converts the value to the String representation.
		/// </summary>
		/// <returns>String which represents the value of this Checksum instance.</returns>
		public override string ToString()
		{
			// The hex string is built once and reused; because this is a struct, copies made
			// before the first call do not share the cache.
			String result = valueStringCache;
			if (result == null)
			{
				result = Utils.HexToString(value);
				valueStringCache = result;
			}
			return result;
		}

		private static ulong TransformStream(WriteToStreamFunc write, ulong count, ChecksumAlgorithm checksumAlgorithm, out byte[] checksum)
		{
			using (var hash = new HashingAlgorithm((HashingAlgorithmId)checksumAlgorithm, true))
			using (var tr = hash.CreateTransform())
			{
				byte[] buffer = new byte[65536];
				ulong total = count;
				int l;
				int readSize;

				do
				{
					// Each read asks for at most 64 KB and never more than what remains of the
					// count.
					l = (int)Math.Min(total, 65536UL);
					readSize = write.Read(buffer, 0, l);
					if (readSize > 0)
					{
						tr.Process(buffer, 0, readSize);
						total -= (ulong)readSize;
					}
				} while (readSize >= l && total != 0);
				checksum = tr.GetHash();
				// Returns the bytes actually hashed, which is less than count when the source
				// ended early.
				return count - total;
			}
		}

		internal static byte[] Compute(Stream stream, ChecksumAlgorithm algorithm, long? offset, ulong size, uint blockSize)
		{
			var wsf = new WriteToStreamFunc((seek, pos) => stream.Seek(pos, seek), stream.Read);
			return Compute(wsf, algorithm, offset, size, blockSize);
		}

		internal static byte[] Compute(SeekableSource source, ChecksumAlgorithm algorithm, long? offset, ulong size, uint blockSize)
		{
			var wsf = new WriteToStreamFunc((seek, pos) => source.Seek(seek, pos), source.Read);
			return Compute(wsf, algorithm, offset, size, blockSize);
		}

		private static byte[] Compute(WriteToStreamFunc wstf, ChecksumAlgorithm algorithm, long? offset, ulong size, uint blockSize)
		{
			List<byte[]> checksumChunks = new List<byte[]>();

			if (offset != null)
			{
				wstf.Seek(SeekOrigin.Begin, offset.Value);
			}


			// A size of 0 means no length limit: reading goes on until the source runs dry.
			ulong total = size == 0 ? ulong.MaxValue : size;
			ulong readCount;
			ulong toRead;
			do
			{
				// A blockSize of 0 hashes the whole range as one block; otherwise each block is at
				// most blockSize bytes, e.g. 10000 bytes with blockSize 4096 gives blocks of 4096,
				// 4096 and 1808.
				toRead = blockSize <= 0 ? total : (ulong)Math.Min(blockSize, total);
				byte[] fileChecksum;

				readCount = TransformStream(wstf, toRead, algorithm, out fileChecksum);
				if (readCount <= 0) continue;

				checksumChunks.Add(fileChecksum);
				total -= readCount;
			} while (readCount > 0 && total > 0 && readCount >= toRead);


			switch (checksumChunks.Count)
			{
				case 0:
					// An empty range yields an empty array, not the hash of no data.
					return new byte[0];
				case 1:
					return checksumChunks[0];
			}

			// Every block hash has the same length because one algorithm made them all, so the
			// joined result is block count times hash length, e.g. three 20-byte hashes give 60
			// bytes.
			int blockLength = checksumChunks[0].Length;
			byte[] buffer = new byte[checksumChunks.Count * blockLength];
			for (int i = 0; i < checksumChunks.Count; i++)
			{
				Array.Copy(checksumChunks[i], 0, buffer, i * blockLength, blockLength);
			}

			return buffer;
		}

		private struct WriteToStreamFunc
		{
			public readonly Action<SeekOrigin, long> Seek;
			public readonly Func<byte[], int, int, int> Read;

			public WriteToStreamFunc(Action<SeekOrigin, long> seek, Func<byte[], int, int, int> read)
			{
				Seek = seek;
				Read = read;
			}
		}
	}
}
