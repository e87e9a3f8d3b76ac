/*
 * Provides password-based key derivation in four types. A settings object for Argon2 holds values
 * that are fixed at construction. An Argon2 DeriveBytes hands its inputs and that settings object
 * to lkydd.klfrf, which fills the output buffer. A bcrypt core encrypts a fixed text many times
 * with an xtcey state built from password, salt and cost. A bcrypt-based PBKDF hashes the
 * password, and the salt plus a counter, with SHA-512, then mixes them through an xtcey-based
 * block function. It XORs the rounds together and spreads each 32-byte block across the output,
 * computing the full key once and handing out consecutive slices.
 */
using System;
using eC7UMYxffwgYWLHCJH;
using eCWcf2YQx4W78qU84W;
using jcVmr3cUED73J4x0;
using jExxQ8LF;
using jo7c5c;
using jujdl;
using jvn6u;
using njGEyQhvoV5DqcObR7;
using NqNngh0v8;
using odfbhI3vGz2nJ3Yjc;
using oJh2n1K50;
using oujtL;
using QXlObPOa;
using rhPHV;
using sfpBG6YoF;
using Ss8EI;
using SUeWh;
using SwFPMaP;
using T7RQfR;
using TQzhCx;
using TUmjW;
using tykoq;
using vHwm8;
using XhnPrR;
using Zgksj;

namespace pelletro
{

	/// <summary>
	/// Represents the Argon2 configuration.
	/// </summary>
	internal class Argon2Configuration
	{
		/// <summary>
		/// Gets or sets the memory size in KB.
		/// </summary>
		/// <value>
		/// The memory size in KB.
		/// </value>
		public int MemorySizeInKB
		{
			get
			{
				return memorySizeInKB;
			}
			private set
			{
				memorySizeInKB = value;
			}
		}

		private int memorySizeInKB;

		/// <summary>
		/// Gets or sets the number of iterations.
		/// </summary>
		/// <value>
		/// The number of iterations.
		/// </value>
		public int Iterations
		{
			get
			{
				return iterations;
			}
			private set
			{
				iterations = value;
			}
		}

		private int iterations;

		/// <summary>
		/// Gets or sets the degree of parallelism.
		/// </summary>
		/// <value>
		/// The degree of parallelism.
		/// </value>
		public int DegreeOfParallelism
		{
			get
			{
				return degreeOfParallelism;
			}
			private set
			{
				degreeOfParallelism = value;
			}
		}

		private int degreeOfParallelism;

		/// <summary>
		/// Gets or sets the type of the cryptography.
		/// </summary>
		/// <value>
		/// The type of the cryptography.
		/// </value>
		public zsumj Type
		{
			get
			{
				return type;
			}
			private set
			{
				type = value;
			}
		}

		private zsumj type;

		/// <summary>
		/// Initializes a new instance of the <see cref="Argon2Configuration"/> class.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="memorySizeInKB">The memory size in kb.</param>
		/// <param name="iterations">The iterations.</param>
		/// <param name="degreeOfParallelism">The degree of parallelism.</param>
		public Argon2Configuration(zsumj type, int memorySizeInKB, int iterations, int degreeOfParallelism)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();

			// The setters are private, so these values cannot change after construction, and no
			// range checks are made on them here.
			this.MemorySizeInKB = memorySizeInKB;
			this.Iterations = iterations;
			this.DegreeOfParallelism = degreeOfParallelism;
			this.Type = type;
		}

		public override string ToString()
		{
			// Passes the values in the order type, iterations, parallelism, memory size to the
			// looked-up format string.
			return TextHelper.Format(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(89262), new object[] { this.Type, this.Iterations, this.DegreeOfParallelism, this.MemorySizeInKB });
		}
	}

	/// <summary>
	/// Argon2 implementation.
	/// </summary>
	internal class Argon2DeriveBytes : Rebex.Security.Cryptography.DeriveBytes
	{
		private readonly Argon2Configuration configuration;
		private readonly byte[] message;
		private readonly byte[] key;
		private readonly byte[] salt;
		private readonly byte[] additionalData;

		public Argon2DeriveBytes(Argon2Configuration argon2Configuration, byte[] message, byte[] key, byte[] salt, byte[] additionalData)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();

			// Only the configuration is checked; message, key, salt and additionalData may be null
			// and are passed on unchanged to the derivation.
			if (argon2Configuration == null)
			{
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(88830));
			}

			configuration = argon2Configuration;
			this.message = message;
			this.key = key;
			this.salt = salt;
			this.additionalData = additionalData;
		}
		/// <summary>
		/// The shorter constructors chain to the full one and pass null for each omitted input, so
		/// the configuration null check applies to every overload.
		/// </summary>
		public Argon2DeriveBytes(Argon2Configuration argon2Configuration, byte[] message, byte[] key, byte[] salt)
			: this(argon2Configuration, message, key, salt, null)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();

		}

		public Argon2DeriveBytes(Argon2Configuration argon2Configuration, byte[] message, byte[] salt)
			: this(argon2Configuration, message, null, salt, null)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();

		}

		public Argon2DeriveBytes(Argon2Configuration argon2Configuration, byte[] message)
			: this(argon2Configuration, message, null, null, null)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();

		}

		/// <summary>
		/// Each call allocates a fresh cb-byte buffer and runs klfrf over the same stored inputs;
		/// no read position is kept between calls.
		/// </summary>
		public override byte[] GetBytes(int cb)
		{
			byte[] array = new byte[cb];
			lkydd.klfrf(this.message, this.key, this.salt, this.additionalData, this.configuration, array);
			return array;
		}

		/// <summary>
		/// Left empty because GetBytes keeps no position that could be rewound.
		/// </summary>
		public override void Reset()
		{
		}
	}
	/// <summary>
	/// Implements the Blowfish-based bcrypt password hash.
	/// </summary>
	internal class BcryptHash
	{
		/// <summary>
		/// Assigned once in the static constructor; its 24 bytes form three 8-byte blocks for
		/// HashCore.
		/// </summary>
		private static readonly byte[] magicText;

		public int Size
		{
			get { return 184; }
		}

		public BcryptHash()
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
		}

		static BcryptHash()
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();

			magicText = new byte[] {
				79,	// O
						114,	// r
						112,	// p
						104,	// h
						101,	// e
						97,	// a
						110,	// n
						66,	// B
						101,	// e
						104,	// h
						111,	// o
						108,	// l
						100,	// d
						101,	// e
						114,	// r
						83,	// S
						99,	// c
						114,	// r
						121,	// y
						68,	// D
						111,	// o
						117,	// u
						98,	// b
						116	// t
					};
		}
		public byte[] Hash(byte[] password, byte[] salt, int cost)
		{
			return HashCore(password, salt, cost, magicText);
		}

		/// <summary>
		/// The text length should be a multiple of 8, because the inner loop steps in 8-byte
		/// blocks; the 24-byte magicText gives 3 blocks per round, so 192 block encryptions over 64
		/// rounds.
		/// </summary>
		internal byte[] HashCore(byte[] password, byte[] salt, int cost, byte[] text)
		{
			// Works on a copy, so the shared static magicText is never encrypted in place.
			byte[] array = new byte[text.Length];
			System.Array.Copy(text, array, text.Length);
			xtcey blowfish = xtcey.jpkrb(password, salt, cost);
			for (int round = 0; round < 64; round++)
			{
				for (int offset = 0; offset < array.Length; offset += 8)
				{
					// Source and destination are the same array and offset, so each block is
					// overwritten with its own encryption.
					blowfish.fljbs(array, offset, array, offset);
				}
			}
			return array;
		}
	}
	/// <summary>
	/// bcrypt-based PBKDF key derivation implementation.
	/// </summary>
	internal class BcryptPbkdf : Rebex.Security.Cryptography.DeriveBytes
	{
		public byte[] Salt
		{
			get
			{
				return this.salt;
			}
			private set
			{
				this.salt = value;
			}
		}
		public int Rounds
		{
			get
			{
				return this.rounds;
			}
			private set
			{
				this.rounds = value;
			}
		}
		/// <summary>
		/// This matches the 32-byte output of HashBlock and sets the size of the per-counter block
		/// that is XOR-accumulated.
		/// </summary>
		private const int HashSize = 32;

		private readonly byte[] password;
		private readonly int length;

		/// <summary>
		/// Stays null until the first GetBytes call, which derives the whole key at once and caches
		/// it here.
		/// </summary>
		private byte[] derivedKey = null;
		private int position;

		private byte[] salt;

		private int rounds;
		/// <summary>
		/// Each call returns a new SHA-512 instance, so no hash state is shared between steps.
		/// </summary>
		private static Rebex.Security.Cryptography.HashingAlgorithm CreateHashAlgorithm()
		{
			return new Rebex.Security.Cryptography.HashingAlgorithm(Rebex.Security.Cryptography.HashingAlgorithmId.SHA512);
		}

		public static byte[] DeriveKey(byte[] password, byte[] salt, int length, int iterations)
		{
			if (password == null)
			{
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(44810));
			}
			if (salt == null)
			{
				throw new ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(89412));
			}
			if (salt.Length == 0)
			{
				throw new ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(89424));
			}
			if (length < 1)
			{
				throw new ArgumentOutOfRangeException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(76112), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(89666));
			}
			if (iterations < 1)
			{
				throw new ArgumentOutOfRangeException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(89740), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(89756));
			}

			byte[] array = new byte[length];
			byte[] array2 = new byte[HashSize];
			// stride is the number of blocks needed, and amount is the bytes each block
			// contributes. Example: length 48 gives stride 2 and amount 24, so block 1 fills
			// positions 0, 2, …, 46 and block 2 fills 1, 3, …, 47. Length 10 gives stride 1 and
			// amount 10, which is a single contiguous block.
			int stride = (array.Length - 1) / array2.Length + 1;
			int amount = (array.Length - 1) / stride + 1;
			byte[] countBytes = new byte[4];
			// The password is hashed once and reused for every block and round.
			byte[] passwordHash = CreateHashAlgorithm().ComputeHash(password);
			int remaining = length;

			for (int count = 1; remaining > 0; count++)
			{
				// The counter starts at 1 and is written big-endian after the salt, so each output
				// block gets a different salt hash.
				ByteArrayHelper.WriteInt32BigEndian(countBytes, 0, count);

				byte[] saltHash;
				using (Rebex.Security.Cryptography.HashingAlgorithm hashAlgorithm = CreateHashAlgorithm())
				{
					Rebex.Security.Cryptography.IHashTransform transform = hashAlgorithm.CreateTransform();
					transform.Process(salt, 0, salt.Length);
					transform.Process(countBytes, 0, countBytes.Length);
					saltHash = transform.GetHash();
				}

				// The first round's block seeds the accumulator. Each later round SHA-512-hashes
				// the previous block to form a new salt hash and XORs the result in, so iterations
				// of 1 means no XOR at all.
				byte[] block = HashBlock(passwordHash, saltHash);
				Array.Copy(block, array2, array2.Length);
				for (int round = 1; round < iterations; round++)
				{
					saltHash = CreateHashAlgorithm().ComputeHash(block);
					block = HashBlock(passwordHash, saltHash);
					for (int index = 0; index < array2.Length; index++)
					{
						array2[index] ^= block[index];
					}
				}

				// This caps the final block's share at the bytes still needed.
				amount = Math.Min(amount, remaining);
				int written;
				for (written = 0; written < amount; written++)
				{
					int destination = (written * stride) + (count - 1);
					// Stops once the interleaved position passes the end of the output.
					if (destination >= length)
					{
						break;
					}
					array[destination] = array2[written];
				}
				remaining -= written;
			}

			return array;
		}
		/// <summary>
		/// Sets up the xtcey state from both hashes, then runs 64 rounds that feed the salt reader
		/// and then the password reader. It then encrypts the fixed 32-byte text 64 times in 8-byte
		/// steps.
		/// </summary>
		public static byte[] HashBlock(byte[] passwordHash, byte[] saltHash)
		{
			byte[] ciphertext = new byte[]
			{
			79,120,121,99,104,114,111,109,97,116,105,99,66,108,111,119,102,105,115,104,83,119,97,116,68,121,110,97,109,105,116,101
			};
			xtcey algorithm = new xtcey();
			CyclicWordReader saltState = new CyclicWordReader(saltHash);
			CyclicWordReader passwordState = new CyclicWordReader(passwordHash);
			algorithm.xqnuo(saltState, passwordState);
			for (int i = 0; i < 64; i++)
			{
				algorithm.iowpz(saltState);
				algorithm.iowpz(passwordState);
			}

			for (int i = 0; i < 64; i++)
			{
				for (int j = 0; j < ciphertext.Length; j += 8)
				{
					algorithm.akmqc(ciphertext, j, false);
				}
			}

			// Reverses the byte order inside each 4-byte group, so bytes a b c d become d c b a.
			for (int j = 0; j < ciphertext.Length; j += 4)
			{
				byte b = ciphertext[j];
				ciphertext[j] = ciphertext[j + 3];
				ciphertext[j + 3] = b;
				b = ciphertext[j + 1];
				ciphertext[j + 1] = ciphertext[j + 2];
				ciphertext[j + 2] = b;
			}

			return ciphertext;
		}

		/// <summary>
		/// The request is checked against the bytes still unread before any derivation. Example:
		/// with length 32, GetBytes(20) returns bytes 0–19, GetBytes(12) then returns 20–31, and
		/// one more byte throws.
		/// </summary>
		public override byte[] GetBytes(int cb)
		{
			if (cb > this.length - this.position)
			{
				throw new ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(89846), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(89894));
			}
			if (this.derivedKey == null)
			{
				this.derivedKey = DeriveKey(this.password, this.Salt, this.length, this.Rounds);
			}
			byte[] array = new byte[cb];
			Array.Copy(this.derivedKey, this.position, array, 0, cb);
			this.position += cb;
			return array;
		}


		/// <summary>
		/// Only the position is rewound; the cached derivedKey is kept, so later calls return the
		/// same bytes again from the start.
		/// </summary>
		public override void Reset()
		{
			this.position = 0;
		}
	}
}
