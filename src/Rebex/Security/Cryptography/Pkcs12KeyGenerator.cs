using System;
using Rebex;
using Rebex.Security.Certificates;

namespace Rebex.Security.Cryptography
{
	
	public class Pkcs12KeyGenerator : DeriveBytes {
		#region constants
		
		
		/// <summary>
		/// Purpose ids passed as id; the chosen one becomes every byte of the 64-byte diversifier
		/// block.
		/// </summary>
		public const int KeyMaterial = 1;
		
		public const int IVMaterial = 2;
		
		public const int MacMaterial = 3;
		#endregion

		
		private IHashTransform m_hashAlgorithm;
		
		private int m_iterations;
		
		private byte[] m_salt, m_passwordBytes;
		
		private int m_hashLength;
		
		private byte[] m_diversifierBytes;
		
		private byte[] m_I;
		
		private byte[] m_hashResult;
		
		private byte m_diversifier;
		
		private int m_hashResultOffset;
		
		private int m_hashResultOccupiedBytes;
		
		public Pkcs12KeyGenerator(HashingAlgorithmId algorithm, string password, byte[] salt, int iterations, int id) {
			m_hashAlgorithm = new HashingAlgorithm(algorithm).CreateTransform();
			if (password == null) {
				throw new ArgumentNullException("password");
			}
			if (salt == null) {
				throw new ArgumentNullException("salt");
			}
			Calculate(password, salt, iterations, id);
		}
		
		private void Calculate(string pwd, byte[] salt, int iterations, int id) {
			// 64 is the block length used to pad salt, password and diversifier; the digest length
			// comes from the hash transform instead.
			m_hashLength = 64;
			m_diversifier = (byte)id;
			m_passwordBytes = System.Text.Encoding.BigEndianUnicode.GetBytes(pwd + "\0");
			m_salt = salt;
			m_iterations = iterations;
			ResetState();
		}
		
		private void ResetState() {
			m_diversifierBytes = new byte[m_hashLength];
			for (int i = 0; i < m_diversifierBytes.Length; i++) {
				m_diversifierBytes[i] = m_diversifier;
			}
			byte[] saltFill = AdjustBytes(m_salt);
			byte[] pwdFill = AdjustBytes(m_passwordBytes);
			m_I = new byte[saltFill.Length + pwdFill.Length];
			saltFill.CopyTo(m_I, 0);
			pwdFill.CopyTo(m_I, saltFill.Length);
			
			if (m_hashResult != null) {
				System.Array.Clear(m_hashResult, 0, m_hashResult.Length);
			}
			m_hashResult = new byte[m_diversifierBytes.Length + m_I.Length];
			m_hashResultOffset = 0;
			m_hashResultOccupiedBytes = 0;
		}
		
		private byte[] AdjustBytes(byte[] dyn) {
			if (dyn == null || dyn.Length == 0) {
				return new byte[0];
			}
			// Rounds up to the next multiple of 64: 20 bytes give 64, 64 give 64, 70 give 128; the
			// input is repeated and its last copy cut short.
			byte[] fill = new byte[m_hashLength + m_hashLength * ((dyn.Length - 1) / m_hashLength)];
			for (int j = 0; j < fill.Length; j += dyn.Length) {
				System.Array.Copy(dyn, 0, fill, j, System.Math.Min(dyn.Length, (fill.Length - j)));
			}
			return fill;
		}
		
		/// <summary>
		/// Adds update plus one to the block of target that starts at offset, both read as
		/// big-endian numbers, and drops the final carry, so the block wraps modulo
		/// 2^(8·update.Length).
		/// </summary>
		private void Add(byte[] target, int offset, byte[] update) {
			for (int i = update.Length - 1, carry = 1; i >= 0; i--) {
				carry += update[i] + target[offset + i];
				target[offset + i] = (byte)(carry & 0xff);
				carry = carry >> 8;
			}
		}
		
		private byte[] GenerateHash() {
			byte[] message = new byte[m_diversifierBytes.Length + m_I.Length];
			m_diversifierBytes.CopyTo(message, 0);
			m_I.CopyTo(message, m_diversifierBytes.Length);
			for (int i = 0; i < m_iterations; i++) {
				m_hashAlgorithm.Process(message, 0, message.Length);
				message = m_hashAlgorithm.GetHash();
				m_hashAlgorithm.Reset();
			}
			
			byte[] bytes = AdjustBytes(message);
			for (int j = 0; j < m_I.Length; j += m_hashLength) {
				Add(m_I, j, bytes);
			}
			return message;
		}
		
		public override void Reset() {
			ResetState();
		}
		
		public override byte[] GetBytes(int cb) {
			if (cb > System.Int32.MaxValue || cb <= 0) {
				throw new ArgumentOutOfRangeException("count");
			}
			byte[] result = new byte[cb];
			// Tail bytes of an earlier digest that no call has used yet are handed out first.
			int cbRemaining = m_hashResultOccupiedBytes - m_hashResultOffset;
			int resultPos = 0;
			if (cbRemaining > 0) {
				if (cb < cbRemaining) {
					System.Array.Copy(m_hashResult, m_hashResultOffset, result, 0, cb);
					m_hashResultOffset += cb;
					return result;
				}
				
				System.Array.Copy(m_hashResult, m_hashResultOffset, result, 0, cbRemaining);
				resultPos += cbRemaining;
				m_hashResultOffset = 0;
				m_hashResultOccupiedBytes = 0;
			}
			while (resultPos < cb) {
				byte[] toCopy = GenerateHash();
				
				cbRemaining = cb - resultPos;
				// Each generated block contributes one whole digest. The unused tail of the last block is
				// kept for the next call.
				if (cbRemaining > toCopy.Length) {
					System.Array.Copy(toCopy, 0, result, resultPos, toCopy.Length);
					resultPos += toCopy.Length;
				} else {
					System.Array.Copy(toCopy, 0, result, resultPos, cbRemaining);
					resultPos += cbRemaining;
					// The offset was reset to 0 just above or on an earlier pass, so the leftover
					// tail is stored from the start of m_hashResult.
					System.Array.Copy(toCopy, cbRemaining, m_hashResult, m_hashResultOffset, toCopy.Length - cbRemaining);
					m_hashResultOccupiedBytes += toCopy.Length - cbRemaining;
				}
			}
			return result;
		}
	}
}
