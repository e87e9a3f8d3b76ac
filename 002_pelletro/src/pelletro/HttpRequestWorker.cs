using System;
using System.IO;
namespace pelletro
{
	internal class iiqjj : System.Exception
	{
		protected iiqjj() : base((string) null)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
		}

		internal iiqjj(string message) : base(message)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
		}
	}

	internal partial class vjmco : jkkby
	{
		private readonly llqdu deflater;

		private readonly pojjv crc;

		private pxopq.ddvcz headerState;

		private xzpcq state;

		private uint inputLength;

		private byte[] buffer;

		private int bufferOffset;

		private int bufferCount;

		private string fileName;

		private System.Nullable<System.DateTime> modificationTime;

		private string comment;

		private bool headerPrepared;

		private bool includeHeaderCrc;

		internal bool jyjsr
		{
			get
			{
				return includeHeaderCrc;
			}
			set
			{
				includeHeaderCrc = value;
			}
		}

		public vjmco() : this(6)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
		}

		private void PrepareHeader()
		{
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(648))
			{
				// A fixed 10-byte header plus 2 bytes for the optional header checksum. With a
				// 5-byte name and no comment the length is 12 + 6 = 18.
				int length = 12;
				byte[] nameBytes = null;
				if (fileName != null)
				{
					nameBytes = pxopq.thvxn.GetBytes(fileName);
					// The extra byte is the zero terminator. The buffer is always freshly
					// allocated or large enough, and positions after each copy are skipped,
					// relying on a fresh array's zero.
					length += nameBytes.Length + 1;
				}
				uint time = 0u;
				if (modificationTime.HasValue)
				{
					TimeSpan value = modificationTime.Value.ToUniversalTime() - pxopq.gkwck;
					// Whole seconds since the 1970 UTC epoch, kept to 32 bits. For example, 2
					// minutes after the epoch gives 120. The setter rejects times before the
					// epoch, so the difference is never negative.
					time = (uint)value.TotalSeconds;
				}
				byte[] bytes = null;
				if (comment != null)
				{
					bytes = pxopq.thvxn.GetBytes(comment.Replace(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6640), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(30386)).Replace('\r', '\n'));
					length += bytes.Length + 1;
				}
				if (buffer == null || buffer.Length < length)
				{
					buffer = new byte[length];
				}
				buffer[0] = 31;
				buffer[1] = 139;
				buffer[2] = 8;
				buffer[3] = 0;
				if (jyjsr)
				{
					buffer[3] |= 2;
				}
				if (fileName != null)
				{
					buffer[3] |= 8;
				}
				if (comment != null)
				{
					buffer[3] |= 16;
				}
				// Multi-byte header fields are little-endian. A time of 0x01020304 is written as
				// 04 03 02 01.
				buffer[4] = (byte)time;
				buffer[5] = (byte)(time >> 8);
				buffer[6] = (byte)(time >> 16);
				buffer[7] = (byte)(time >> 24);
				// The extra-flags byte follows the deflater's level: 9 gives 2, levels 0 and 1
				// give 4, and anything else gives 3.
				switch (deflater.octwg)
				{
					case 0:
					case 1:
					buffer[8] = 4;
					break;
					case 9:
					buffer[8] = 2;
					break;
					default:
					buffer[8] = 3;
					break;
				}
				buffer[9] = 255;
				int position = 10;
				if (fileName != null)
				{
					System.Array.Copy(nameBytes, 0, buffer, position, nameBytes.Length);
					position += nameBytes.Length + 1;
				}
				if (comment != null)
				{
					System.Array.Copy(bytes, 0, buffer, position, bytes.Length);
					position += bytes.Length + 1;
				}
				if (jyjsr)
				{
					// The header checksum covers every header byte written so far, and only its
					// low 16 bits are stored. Reset follows, so the data checksum starts from
					// zero.
					crc.Process(buffer, 0, position);
					buffer[position++] = (byte)crc.anviq;
					buffer[position++] = (byte)(crc.anviq >> 8);
				}
				// This runs whether or not the header checksum was computed, so the data checksum
				// in the trailer never includes header bytes.
				crc.Reset();
				bufferOffset = 0;
				bufferCount = position;
				headerPrepared = true;
			}
		}

		private void PrepareTrailer()
		{
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(652))
			{
				// The trailer reuses the header buffer. Its length is at least 12, so the 8 bytes
				// always fit.
				int checksum = (int)crc.anviq;
				buffer[0] = (byte)checksum;
				buffer[1] = (byte)(checksum >> 8);
				buffer[2] = (byte)(checksum >> 16);
				buffer[3] = (byte)(checksum >> 24);
				// The length is the input size modulo 2^32, because inputLength is a uint that
				// wraps.
				buffer[4] = (byte)inputLength;
				buffer[5] = (byte)(inputLength >> 8);
				buffer[6] = (byte)(inputLength >> 16);
				buffer[7] = (byte)(inputLength >> 24);
				bufferOffset = 0;
				bufferCount = 8;
			}
		}

		/// <summary>
		/// Copies as much buffered header or trailer as fits, then moves both the buffer window and
		/// the caller's offset and count. The result is 0 when either side is empty.
		/// </summary>
		private int CopyFromBuffer(byte[] destination, ref int offset, ref int count)
		{
			int copied = bufferCount < count ? bufferCount : count;
			System.Array.Copy(buffer, bufferOffset, destination, offset, copied);
			bufferOffset += copied;
			bufferCount -= copied;
			offset += copied;
			count -= copied;
			return copied;
		}

		public string swear
		{
			get
			{
				return fileName;
			}
			set
			{
				if (headerPrepared)
				{
					throw new System.InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(30392));
				}
				if (value != null && value.IndexOf('\0') >= 0)
				{
					throw new System.ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(30102), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(2450));
				}
				fileName = value;
			}
		}

		public System.Nullable<System.DateTime> nejol
		{
			get
			{
				return modificationTime;
			}
			set
			{
				if (headerPrepared)
				{
					throw new System.InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(30482));
				}
				if (value.HasValue && value.Value.ToUniversalTime() < pxopq.gkwck)
				{
					throw new System.ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(30180), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(2450));
				}
				modificationTime = value;
			}
		}

		public string hzvyh
		{
			get
			{
				return comment;
			}
			set
			{
				if (headerPrepared)
				{
					throw new System.InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(30584));
				}
				if (value != null && value.IndexOf('\0') >= 0)
				{
					throw new System.ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(30304), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(2450));
				}
				comment = value;
			}
		}

		public xzpcq xmdgm => state;

		public void tgkca(byte[] p0, int p1, int p2, zcpky p3)
		{
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(656))
			{
				return;
			}
			if (state != xzpcq.qvkjh)
			{
				throw new InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26698));
			}
			if (p0 == null)
			{
				throw new System.ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26850), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26864));
			}
			if (p1 < 0)
			{
				throw lyfsi.pqxkm(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13806), p1, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25946));
			}
			if (p2 < 0)
			{
				throw lyfsi.pqxkm(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13822), p2, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13900));
			}
			if (p1 + p2 > p0.Length)
			{
				throw new System.ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25988));
			}
			if (!headerPrepared)
			{
				PrepareHeader();
			}
			// Totals are updated before the data reaches the deflater, so the trailer describes
			// every byte handed in.
			inputLength += (uint)p2;
			crc.Process(p0, p1, p2);
			deflater.tgkca(p0, p1, p2, p3);
			state = deflater.xmdgm;
		}

		public int ayknf(byte[] p0, int p1, int p2)
		{
			int total = 0;
			int read = 0;
			bool afterRead = eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(660);
			if (!afterRead)
			{
				if ((int)state != 2)
				{
					throw new System.InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26924));
				}
				if (p0 == null)
				{
					throw new System.ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27078), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27094));
				}
				if (p1 < 0)
				{
					throw lyfsi.pqxkm(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13806), p1, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25946));
				}
				if (p2 < 0)
				{
					throw lyfsi.pqxkm(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13822), p2, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13900));
				}
				if (p1 + p2 > p0.Length)
				{
					throw new System.ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25988));
				}
			}
			while (true)
			{
				// The deflater's read is finished here at the loop top. Once it has completed, the
				// trailer is appended within the same call if space remains. Otherwise the
				// deflater's state becomes the stream's state.
				if (afterRead)
				{
					afterRead = false;
					total += read;
					if (deflater.xmdgm == xzpcq.qrldg)
					{
						p1 += read;
						p2 -= read;
						PrepareTrailer();
						headerState = pxopq.ddvcz.mhdpg;
					}
					else
					{
						state = deflater.xmdgm;
						return total;
					}
				}
				if (p2 <= 0)
				{
					return total;
				}
				switch (headerState)
				{
				case pxopq.ddvcz.usdsh:
					total += CopyFromBuffer(p0, ref p1, ref p2);
					if (bufferCount == 0)
					{
						headerState = pxopq.ddvcz.pxbqv;
					}
					break;
				case pxopq.ddvcz.pxbqv:
					read = deflater.ayknf(p0, p1, p2);
					afterRead = true;
					break;
				// Returns after one trailer copy even when bytes remain. The stream is only marked
				// done once all 8 bytes have gone out.
				case pxopq.ddvcz.mhdpg:
					total += CopyFromBuffer(p0, ref p1, ref p2);
					if (bufferCount == 0)
					{
						state = xzpcq.qrldg;
					}
					return total;
				default:
					break;
				}
			}
		}

		public int hyntv()
		{
			if (state != xzpcq.qrldg)
			{
				throw new System.InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27624));
			}
			// Dropping the buffer forces a fresh header allocation for the next member. The
			// deflater's reset count is passed through.
			buffer = null;
			crc.Reset();
			inputLength = 0U;
			headerState = pxopq.ddvcz.usdsh;
			state = xzpcq.qvkjh;
			headerPrepared = false;
			return deflater.hyntv();
		}

		/// <summary>
		/// Writes the prepared header straight to the stream. This is allowed only before any
		/// header bytes have been read out.
		/// </summary>
		public void zdurq(System.IO.Stream p0)
		{
			if (headerState != pxopq.ddvcz.usdsh)
			{
				throw new System.InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(30670));
			}
			if (!headerPrepared)
			{
				PrepareHeader();
			}
			p0.Write(buffer, bufferOffset, bufferCount);
			bufferCount = 0;
			headerState = pxopq.ddvcz.pxbqv;
		}
	}

	internal class hjepm : lmhch, jkkby
	{
		private readonly qiudf inflater;

		private readonly pojjv crc;

		private byte[] pendingBuffer;

		private int pendingOffset;

		private int pendingCount;

		private pxopq.ddvcz headerState;

		private xzpcq state;

		private uint outputLength;

		private System.IO.MemoryStream headerStream;

		private int bytesNeeded;

		private pxopq.dmbtp flags;

		private string fileName;

		private System.Nullable<System.DateTime> modificationTime;

		private string comment;

		public hjepm()
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
			crc = new pojjv();
			bytesNeeded = 10;
			inflater = new qiudf();
			state = xzpcq.qvkjh;
			headerState = pxopq.ddvcz.usdsh;
		}

		/// <summary>
		/// Moves up to bytesNeeded bytes into headerStream. It returns true only when the current
		/// field is complete, and input may arrive split across any number of calls.
		/// </summary>
		private bool FillHeader(byte[] source, ref int offset, ref int count)
		{
			int taken = bytesNeeded < count ? bytesNeeded : count;
			headerStream.Write(source, offset, taken);
			bytesNeeded -= taken;
			offset += taken;
			count -= taken;
			return bytesNeeded == 0;
		}

		/// <summary>
		/// Moves to the next optional header field in a fixed order: extra field, name, comment,
		/// header checksum, then data. Each comparison keeps a field from being visited twice.
		/// </summary>
		private void AdvanceHeaderState()
		{
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(664))
			{
				return;
			}
			if (headerState < pxopq.ddvcz.eechv && (flags & pxopq.dmbtp.wewkh) != 0)
			{
				bytesNeeded = 2;
				headerState = pxopq.ddvcz.eechv;
				return;
			}
			if (headerState < pxopq.ddvcz.mpiqp && (flags & pxopq.dmbtp.xxppc) != 0)
			{
				// Records where the zero-terminated text begins in headerStream, so that it can be
				// decoded once its terminator arrives.
				pendingOffset = (int)headerStream.Position;
				headerState = pxopq.ddvcz.mpiqp;
				return;
			}
			if (headerState < pxopq.ddvcz.bbbqo && (flags & pxopq.dmbtp.zgamv) != 0)
			{
				pendingOffset = (int)headerStream.Position;
				headerState = pxopq.ddvcz.bbbqo;
				return;
			}
			if (headerState >= pxopq.ddvcz.baodx || (flags & pxopq.dmbtp.qjxut) == 0)
			{
				headerState = pxopq.ddvcz.pxbqv;
				return;
			}
			bytesNeeded = 2;
			headerState = pxopq.ddvcz.baodx;
		}

		public string dsvmo
		{
			get
			{
				return fileName;
			}
		}

		public System.Nullable<System.DateTime> egzhy
		{
			get
			{
				return modificationTime;
			}
		}

		public string gffok
		{
			get
			{
				return comment;
			}
		}

		public bool vtymw
		{
			get
			{
				return inflater.vtymw;
			}
		}

		public xzpcq xmdgm => state;

		public void tgkca(byte[] p0, int p1, int p2, zcpky p3)
		{
			if (!eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(668))
			{
				return;
			}
			if (state != xzpcq.qvkjh)
			{
				throw new InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26698));
			}
			if (p3 != zcpky.wficm)
			{
				throw new ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27898), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27978));
			}
			if (p0 == null)
			{
				throw new System.ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26850), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26864));
			}
			if (p1 < 0)
			{
				throw lyfsi.pqxkm(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13806), p1, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25946));
			}
			if (p2 < 0)
			{
				throw lyfsi.pqxkm(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13822), p2, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13900));
			}
			if (p1 + p2 > p0.Length)
			{
				throw new System.ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25988));
			}
			while (p2 > 0)
			{
				switch (headerState)
				{
				case pxopq.ddvcz.usdsh:
				{
					if (headerStream == null)
					{
						headerStream = new System.IO.MemoryStream(bytesNeeded);
					}
					if (!FillHeader(p0, ref p1, ref p2))
					{
						break;
					}
					byte[] header = headerStream.GetBuffer();
					// Bytes 31, 139 and 8 mark a GZip member that uses deflate. A leading 80, 75
					// gets its own error message.
					if (header[0] != 31 || header[1] != 139 || header[2] != 8)
					{
						if (header[0] == 80 && header[1] == 75)
						{
							throw new iiqjj(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(30822));
						}
						throw new iiqjj(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(30974));
					}
					flags = (pxopq.dmbtp)header[3];
					uint time = System.BitConverter.ToUInt32(header, 4);
					// A zero timestamp means none was stored, so modificationTime stays null.
					if (time != 0u)
					{
						modificationTime = new System.Nullable<System.DateTime>(pxopq.gkwck.AddSeconds((double)time));
					}
					AdvanceHeaderState();
					break;
				}
				case pxopq.ddvcz.eechv:
					if (!FillHeader(p0, ref p1, ref p2))
					{
						break;
					}
					// The little-endian extra-field length at offset 10 is the next number of
					// bytes to skip.
					bytesNeeded = System.BitConverter.ToUInt16(headerStream.GetBuffer(), 10);
					headerState = pxopq.ddvcz.jpuzo;
					break;
				case pxopq.ddvcz.jpuzo:
					if (!FillHeader(p0, ref p1, ref p2))
					{
						break;
					}
					AdvanceHeaderState();
					break;
				case pxopq.ddvcz.mpiqp:
				{
					int terminator = System.Array.IndexOf<byte>(p0, (byte)0, p1, p2);
					if (terminator < 0)
					{
						// With no terminator in this chunk, the whole chunk is buffered and the
						// method returns. The text then continues in the next call.
						headerStream.Write(p0, p1, p2);
						return;
					}
					// Takes bytes up to and including the zero. Decoding leaves out that
					// terminator, which is why it subtracts 1.
					bytesNeeded = terminator + 1 - p1;
					FillHeader(p0, ref p1, ref p2);
					fileName = pxopq.thvxn.GetString(headerStream.GetBuffer(), pendingOffset, (int)headerStream.Position - 1 - pendingOffset);
					AdvanceHeaderState();
					break;
				}
				case pxopq.ddvcz.bbbqo:
				{
					int terminator = System.Array.IndexOf<byte>(p0, (byte)0, p1, p2);
					if (terminator < 0)
					{
						headerStream.Write(p0, p1, p2);
						return;
					}
					bytesNeeded = terminator + 1 - p1;
					FillHeader(p0, ref p1, ref p2);
					comment = pxopq.thvxn.GetString(headerStream.GetBuffer(), pendingOffset, (int)headerStream.Position - 1 - pendingOffset);
					AdvanceHeaderState();
					break;
				}
				case pxopq.ddvcz.baodx:
				{
					if (!FillHeader(p0, ref p1, ref p2))
					{
						break;
					}
					// The last 2 bytes are the stored checksum. Only the low 16 bits of the CRC
					// over the preceding header bytes are compared.
					int headerLength = (int)headerStream.Position - 2;
					crc.Process(headerStream.GetBuffer(), 0, headerLength);
					short headerCrc = (short)crc.anviq;
					if (System.BitConverter.ToInt16(headerStream.GetBuffer(), headerLength) != headerCrc)
					{
						throw new iiqjj(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(31030));
					}
					crc.Reset();
					headerState = pxopq.ddvcz.pxbqv;
					break;
				}
				case pxopq.ddvcz.pxbqv:
					// The input is kept so that bytes the inflater did not consume can be fed to
					// the trailer parser after the data ends.
					pendingBuffer = p0;
					pendingOffset = p1;
					pendingCount = p2;
					inflater.tgkca(p0, p1, p2, p3);
					state = inflater.xmdgm;
					return;
				case pxopq.ddvcz.mhdpg:
				{
					if (!FillHeader(p0, ref p1, ref p2))
					{
						return;
					}
					// The trailer holds the CRC and then the output length modulo 2^32, both
					// little-endian. A mismatch in either raises iiqjj.
					int checksum = (int)crc.anviq;
					if (System.BitConverter.ToInt32(headerStream.GetBuffer(), 0) != checksum)
					{
						throw new iiqjj(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(31092));
					}
					if (System.BitConverter.ToUInt32(headerStream.GetBuffer(), 4) != outputLength)
					{
						throw new iiqjj(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(31134));
					}
					state = xzpcq.qrldg;
					pendingOffset = p1;
					pendingCount = p2;
					return;
				}
				default:
					break;
				}
			}
		}

		public int ayknf(byte[] p0, int p1, int p2)
		{
			int result = 0;
			if (!eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(672))
			{
				if ((int)state != 2)
				{
					throw new InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26924));
				}
				if (p0 == null)
				{
					throw new System.ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27078), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27094));
				}
				if (p1 < 0)
				{
					throw lyfsi.pqxkm(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13806), p1, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25946));
				}
				if (p2 < 0)
				{
					throw lyfsi.pqxkm(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13822), p2, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13900));
				}
				if (p1 + p2 > p0.Length)
				{
					throw new System.ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25988));
				}
				result = inflater.ayknf(p0, p1, p2);
				state = inflater.xmdgm;
				crc.Process(p0, p1, result);
				outputLength += (uint)result;
			}
			if (state == xzpcq.qrldg)
			{
				// headerStream is reused for the 8-byte trailer. The inflater reports how many
				// input bytes it did not use, and those are counted back from the end of the
				// pending chunk.
				headerStream.Position = 0L;
				bytesNeeded = 8;
				headerState = pxopq.ddvcz.mhdpg;
				state = xzpcq.qvkjh;
				int remaining = inflater.hyntv();
				tgkca(pendingBuffer, pendingOffset + pendingCount - remaining, remaining, zcpky.wficm);
			}
			return result;
		}

		public int hyntv()
		{
			if (state != xzpcq.qrldg)
			{
				throw new InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27624));
			}
			fileName = null;
			modificationTime = null;
			comment = null;
			pendingBuffer = null;
			headerStream.Close();
			headerStream = null;
			crc.Reset();
			outputLength = 0U;
			bytesNeeded = 10;
			state = xzpcq.qvkjh;
			headerState = pxopq.ddvcz.usdsh;
			// Returns how many input bytes follow the trailer, so a caller can start the next
			// member from them.
			return pendingCount;
		}

		public bool odnzp
		{
			get
			{
				return state == xzpcq.qrldg || headerState == pxopq.ddvcz.usdsh;
			}
		}

		/// <summary>
		/// Reads from the stream until the next member's header is fully parsed. It returns false
		/// if the stream ends first, and any leftover input from a finished member is parsed first.
		/// </summary>
		public bool cbuat(System.IO.Stream p0, byte[] p1)
		{
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(676))
			{
				throw new System.InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(31326));
			}
			if (state == xzpcq.qrldg)
			{
				byte[] array = pendingBuffer;
				int end = pendingOffset + pendingCount;
				int remaining = hyntv();
				tgkca(array, end - remaining, remaining, zcpky.wficm);
			}
			else if (headerState != pxopq.ddvcz.usdsh)
			{
				throw new System.InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(31326));
			}
			while (headerState != pxopq.ddvcz.pxbqv)
			{
				int read = p0.Read(p1, 0, p1.Length);
				if (read <= 0)
				{
					return false;
				}
				tgkca(p1, 0, read, zcpky.wficm);
			}
			return true;
		}
	}

	internal class pxopq
	{
		public pxopq()
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
		}

		static pxopq()
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
			pxopq.gkwck = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
			pxopq.thvxn = Rebex.EncodingTools.GetEncoding(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(15692));
		}

		internal static readonly System.DateTime gkwck;

		internal static readonly System.Text.Encoding thvxn;

		internal enum ddvcz
		{
			usdsh,
			eechv,
			jpuzo,
			mpiqp,
			bbbqo,
			baodx,
			pxbqv,
			mhdpg
		}

		[Flags]
		internal enum dmbtp
		{
			ynykw = 0,
			iqydh = 1,
			qjxut = 2,
			wewkh = 4,
			xxppc = 8,
			zgamv = 16
		}

		internal enum mevri
		{
			wepbm,
			fdnjt,
			preqa,
			grebj,
			nizqi,
			daziw,
			xjuep,
			jdlrq,
			wtncn,
			slzdg,
			etztz,
			bqunu,
			zroyu,
			kmway,
			stckn = 255
		}
	}
}
