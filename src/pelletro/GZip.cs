/*
 * Wraps deflate streams in gzip members and unwraps them again, one step at a time. GZipCompressor
 * builds the fixed header, the optional name and comment, and an optional header CRC into one
 * buffer. ReadOutput hands that buffer out before the deflate output, then reuses it for the
 * 8-byte trailer. GZipDecompressor parses header fields as input arrives and passes the body to
 * DeflateDecompressor. It then checks the trailer and keeps track of unused input so that a
 * following member can be read. Both sides keep a CRC and a 32-bit length of the uncompressed
 * bytes, and EndStream resets them for the next member.
 */
using System;
using System.IO;
namespace pelletro
{
	/// <summary>
	/// Thrown by GZipDecompressor when the identification or method bytes, the header CRC, the
	/// trailer CRC or the trailer length do not match.
	/// </summary>
	internal class InvalidCompressedDataException : System.Exception
	{
		protected InvalidCompressedDataException() : base((string) null)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
		}

		internal InvalidCompressedDataException(string message) : base(message)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
		}
	}

	internal partial class GZipCompressor : IStepwiseCoder
	{
		/// <summary>
		/// Produces the deflate body; this class only adds the gzip framing around its output and
		/// mirrors its State.
		/// </summary>
		private readonly DeflateCompressor deflater;

		/// <summary>
		/// Used first for the optional header CRC, then reset and run over the uncompressed input
		/// for the trailer.
		/// </summary>
		private readonly Crc32Checksum crc;

		/// <summary>
		/// Output phase: Header while prepared header bytes remain, Data while deflate output
		/// flows, Trailer while the 8 trailer bytes drain.
		/// </summary>
		private GZipFormat.GZipHeaderState headerState;

		private CoderState state;

		/// <summary>
		/// Uncompressed byte count, kept as uint so it wraps modulo 2^32, which is the form the
		/// trailer stores.
		/// </summary>
		private uint inputLength;

		/// <summary>
		/// Holds the prepared header and later the trailer; bufferOffset and bufferCount mark the
		/// part not yet copied out.
		/// </summary>
		private byte[] buffer;

		private int bufferOffset;

		private int bufferCount;

		private string fileName;

		private System.Nullable<System.DateTime> modificationTime;

		private string comment;

		/// <summary>
		/// Set once the header bytes exist; the FileName, ModificationTime and Comment setters
		/// throw after that, because later changes could not reach the output.
		/// </summary>
		private bool headerPrepared;

		private bool includeHeaderCrc;

		internal bool IncludeHeaderCrc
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

		public GZipCompressor() : this(6)
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
		}

		private void PrepareHeader()
		{
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(648))
			{
				// 10 fixed header bytes plus 2 reserved for an optional header CRC. Example: a
				// FileName of 5 encoded bytes raises it to 18, counting its zero terminator.
				int length = 12;
				byte[] nameBytes = null;
				if (fileName != null)
				{
					nameBytes = GZipFormat.HeaderEncoding.GetBytes(fileName);
					length += nameBytes.Length + 1;
				}
				uint time = 0u;
				if (modificationTime.HasValue)
				{
					TimeSpan value = modificationTime.Value.ToUniversalTime() - GZipFormat.UnixEpoch;
					// Whole seconds since UnixEpoch; the ModificationTime setter rejects earlier
					// times, so the value is never negative before the cast.
					time = (uint)value.TotalSeconds;
				}
				byte[] bytes = null;
				if (comment != null)
				{
					// The comment text goes through a string substitution, then any remaining
					// carriage return becomes a line feed before encoding.
					bytes = GZipFormat.HeaderEncoding.GetBytes(comment.Replace(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(6640), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(30386)).Replace('\r', '\n'));
					length += bytes.Length + 1;
				}
				// An existing buffer is kept when it is large enough; EndStream sets it to null,
				// so each member after EndStream starts with a new array.
				if (buffer == null || buffer.Length < length)
				{
					buffer = new byte[length];
				}
				// Bytes 0 and 1 identify gzip, byte 2 selects deflate, and byte 3 collects the
				// flag bits that announce the optional fields written below.
				buffer[0] = 31;
				buffer[1] = 139;
				buffer[2] = 8;
				buffer[3] = 0;
				if (IncludeHeaderCrc)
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
				// Little-endian time. Example: 100 seconds after UnixEpoch is written as 100, 0,
				// 0, 0; zero means no time was set.
				buffer[4] = (byte)time;
				buffer[5] = (byte)(time >> 8);
				buffer[6] = (byte)(time >> 16);
				buffer[7] = (byte)(time >> 24);
				// Extra-flags byte derived from the deflater level: levels 0 and 1 give 4, level 9
				// gives 2, and every other level gives 3.
				switch (deflater.CompressionLevel)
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
				// Optional fields start after the 10 fixed bytes; each string step adds one to its
				// length to leave room for the zero terminator.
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
				if (IncludeHeaderCrc)
				{
					// The header CRC covers every header byte written so far, and only its low 16
					// bits are stored, low byte first.
					crc.Process(buffer, 0, position);
					buffer[position++] = (byte)crc.Value;
					buffer[position++] = (byte)(crc.Value >> 8);
				}
				// Reset so that the trailer CRC covers only the uncompressed data and not the
				// header bytes.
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
				// Reuses the header buffer, which PrepareHeader made at least 12 bytes long, so
				// this must only run after a header was prepared. Layout: CRC, then input length,
				// each 4 bytes little-endian.
				int checksum = (int)crc.Value;
				buffer[0] = (byte)checksum;
				buffer[1] = (byte)(checksum >> 8);
				buffer[2] = (byte)(checksum >> 16);
				buffer[3] = (byte)(checksum >> 24);
				buffer[4] = (byte)inputLength;
				buffer[5] = (byte)(inputLength >> 8);
				buffer[6] = (byte)(inputLength >> 16);
				buffer[7] = (byte)(inputLength >> 24);
				bufferOffset = 0;
				bufferCount = 8;
			}
		}

		private int CopyFromBuffer(byte[] destination, ref int offset, ref int count)
		{
			// Copies min(bufferCount, count) and moves both cursors. Example: 10 bytes pending and
			// count 4 copies 4, leaving bufferCount 6 and count 0.
			int copied = bufferCount < count ? bufferCount : count;
			System.Array.Copy(buffer, bufferOffset, destination, offset, copied);
			bufferOffset += copied;
			bufferCount -= copied;
			offset += copied;
			count -= copied;
			return copied;
		}

		public string FileName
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
				// Null omits the field; an embedded zero byte is rejected because the header
				// stores the name as a zero-terminated string.
				if (value != null && value.IndexOf('\0') >= 0)
				{
					throw new System.ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(30102), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(2450));
				}
				fileName = value;
			}
		}

		public System.Nullable<System.DateTime> ModificationTime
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
				if (value.HasValue && value.Value.ToUniversalTime() < GZipFormat.UnixEpoch)
				{
					throw new System.ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(30180), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(2450));
				}
				modificationTime = value;
			}
		}

		public string Comment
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
				// Same rule as FileName: the comment is zero-terminated in the header, so it
				// cannot contain a zero character.
				if (value != null && value.IndexOf('\0') >= 0)
				{
					throw new System.ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(30304), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(2450));
				}
				comment = value;
			}
		}

		public CoderState State => state;

		public void SetInput(byte[] p0, int p1, int p2, FlushMode p3)
		{
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(656))
			{
				return;
			}
			// Input is accepted only while the previous input has been fully drained, that is,
			// while State is NeedsInput.
			if (state != CoderState.NeedsInput)
			{
				throw new InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26698));
			}
			if (p0 == null)
			{
				throw new System.ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26850), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26864));
			}
			if (p1 < 0)
			{
				throw ArgumentErrors.OutOfRange(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13806), p1, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25946));
			}
			if (p2 < 0)
			{
				throw ArgumentErrors.OutOfRange(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13822), p2, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13900));
			}
			if (p1 + p2 > p0.Length)
			{
				throw new System.ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25988));
			}
			// The header is built on the first input, so metadata can be changed up to that point.
			if (!headerPrepared)
			{
				PrepareHeader();
			}
			inputLength += (uint)p2;
			// CRC and length are taken over the uncompressed input before it goes to the deflater,
			// matching what the trailer must describe.
			crc.Process(p0, p1, p2);
			deflater.SetInput(p0, p1, p2, p3);
			state = deflater.State;
		}

		public int ReadOutput(byte[] p0, int p1, int p2)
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
					throw ArgumentErrors.OutOfRange(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13806), p1, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25946));
				}
				if (p2 < 0)
				{
					throw ArgumentErrors.OutOfRange(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13822), p2, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13900));
				}
				if (p1 + p2 > p0.Length)
				{
					throw new System.ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25988));
				}
			}
			// Each pass either drains header bytes, pulls deflate output, or drains the trailer.
			// afterRead defers the accounting of a deflater read to the next pass.
			while (true)
			{
				if (afterRead)
				{
					afterRead = false;
					total += read;
					// Once deflate is finished, the destination cursors move past its bytes and
					// the trailer is prepared in the same call, so it can follow directly if space
					// remains.
					if (deflater.State == CoderState.Finished)
					{
						p1 += read;
						p2 -= read;
						PrepareTrailer();
						headerState = GZipFormat.GZipHeaderState.Trailer;
					}
					else
					{
						// Deflate is not finished, so its state (for example, needing more input)
						// becomes this coder's state.
						state = deflater.State;
						return total;
					}
				}
				if (p2 <= 0)
				{
					return total;
				}
				switch (headerState)
				{
				case GZipFormat.GZipHeaderState.Header:
					// Example: 18 header bytes and a destination of 4 copy 4 bytes; the loop then
					// returns, and Header stays current until all 18 are out.
					total += CopyFromBuffer(p0, ref p1, ref p2);
					if (bufferCount == 0)
					{
						headerState = GZipFormat.GZipHeaderState.Data;
					}
					break;
				case GZipFormat.GZipHeaderState.Data:
					read = deflater.ReadOutput(p0, p1, p2);
					afterRead = true;
					break;
				case GZipFormat.GZipHeaderState.Trailer:
					// The coder is Finished only after all 8 trailer bytes are out; a short
					// destination leaves the rest for the next call.
					total += CopyFromBuffer(p0, ref p1, ref p2);
					if (bufferCount == 0)
					{
						state = CoderState.Finished;
					}
					return total;
				default:
					break;
				}
			}
		}

		public int EndStream()
		{
			if (state != CoderState.Finished)
			{
				throw new System.InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27624));
			}
			// Clears all per-member state so that the next SetInput starts a new member with a new
			// header; the same metadata values are reused unless changed.
			buffer = null;
			crc.Reset();
			inputLength = 0U;
			headerState = GZipFormat.GZipHeaderState.Header;
			state = CoderState.NeedsInput;
			headerPrepared = false;
			return deflater.EndStream();
		}

		/// <summary>
		/// Writes the header straight to a stream instead of through ReadOutput. Setting
		/// bufferCount to 0 and the state to Data makes ReadOutput skip it, so this is allowed only
		/// before any header byte was copied out.
		/// </summary>
		public void WriteHeaderTo(System.IO.Stream p0)
		{
			if (headerState != GZipFormat.GZipHeaderState.Header)
			{
				throw new System.InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(30670));
			}
			if (!headerPrepared)
			{
				PrepareHeader();
			}
			p0.Write(buffer, bufferOffset, bufferCount);
			bufferCount = 0;
			headerState = GZipFormat.GZipHeaderState.Data;
		}
	}

	internal class GZipDecompressor : IDecompressor, IStepwiseCoder
	{
		private readonly DeflateDecompressor inflater;

		/// <summary>
		/// Checks the header CRC when one is present; otherwise it is run over decompressed output
		/// for the trailer check.
		/// </summary>
		private readonly Crc32Checksum crc;

		/// <summary>
		/// The last input slice handed to the inflater, kept so that bytes left after the deflate
		/// end can be fed to the trailer parser.
		/// </summary>
		private byte[] pendingBuffer;

		private int pendingOffset;

		private int pendingCount;

		private GZipFormat.GZipHeaderState headerState;

		private CoderState state;

		private uint outputLength;

		/// <summary>
		/// Collects the header bytes and later, rewound, the 8 trailer bytes.
		/// </summary>
		private System.IO.MemoryStream headerStream;

		/// <summary>
		/// Bytes still missing for the current fixed-size field; starts at 10 for the fixed header.
		/// </summary>
		private int bytesNeeded;

		private GZipFormat.GZipFlags flags;

		private string fileName;

		private System.Nullable<System.DateTime> modificationTime;

		private string comment;

		public GZipDecompressor()
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
			crc = new Crc32Checksum();
			bytesNeeded = 10;
			inflater = new DeflateDecompressor();
			state = CoderState.NeedsInput;
			headerState = GZipFormat.GZipHeaderState.Header;
		}

		/// <summary>
		/// Copies min(bytesNeeded, count) into headerStream. Example: bytesNeeded 10 and count 4
		/// copy 4, leave 6 and return false.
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

		private void AdvanceHeaderState()
		{
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(664))
			{
				return;
			}
			// Picks the next optional field in header order: extra, name, comment, header CRC,
			// then data. The comparisons against the current state ensure each field is visited
			// once, which depends on the GZipHeaderState order.
			if (headerState < GZipFormat.GZipHeaderState.ExtraLength && (flags & GZipFormat.GZipFlags.Extra) != 0)
			{
				bytesNeeded = 2;
				headerState = GZipFormat.GZipHeaderState.ExtraLength;
				return;
			}
			if (headerState < GZipFormat.GZipHeaderState.FileName && (flags & GZipFormat.GZipFlags.FileName) != 0)
			{
				// pendingOffset is reused here as the headerStream position where the string
				// starts.
				pendingOffset = (int)headerStream.Position;
				headerState = GZipFormat.GZipHeaderState.FileName;
				return;
			}
			if (headerState < GZipFormat.GZipHeaderState.Comment && (flags & GZipFormat.GZipFlags.Comment) != 0)
			{
				pendingOffset = (int)headerStream.Position;
				headerState = GZipFormat.GZipHeaderState.Comment;
				return;
			}
			if (headerState >= GZipFormat.GZipHeaderState.HeaderCrc || (flags & GZipFormat.GZipFlags.HeaderCrc) == 0)
			{
				headerState = GZipFormat.GZipHeaderState.Data;
				return;
			}
			bytesNeeded = 2;
			headerState = GZipFormat.GZipHeaderState.HeaderCrc;
		}

		public string FileName
		{
			get
			{
				return fileName;
			}
		}

		public System.Nullable<System.DateTime> ModificationTime
		{
			get
			{
				return modificationTime;
			}
		}

		public string Comment
		{
			get
			{
				return comment;
			}
		}

		public bool IsAtBlockBoundary
		{
			get
			{
				return inflater.IsAtBlockBoundary;
			}
		}

		public CoderState State => state;

		public void SetInput(byte[] p0, int p1, int p2, FlushMode p3)
		{
			if (!eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(668))
			{
				return;
			}
			if (state != CoderState.NeedsInput)
			{
				throw new InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26698));
			}
			if (p3 != FlushMode.wficm)
			{
				throw new ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27898), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(27978));
			}
			if (p0 == null)
			{
				throw new System.ArgumentNullException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26850), eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(26864));
			}
			if (p1 < 0)
			{
				throw ArgumentErrors.OutOfRange(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13806), p1, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25946));
			}
			if (p2 < 0)
			{
				throw ArgumentErrors.OutOfRange(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13822), p2, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13900));
			}
			if (p1 + p2 > p0.Length)
			{
				throw new System.ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25988));
			}
			// Each header step consumes part of the chunk; the Data and Trailer steps return, and
			// an incomplete field ends the loop once the chunk is used up.
			while (p2 > 0)
			{
				switch (headerState)
				{
				case GZipFormat.GZipHeaderState.Header:
				{
					if (headerStream == null)
					{
						headerStream = new System.IO.MemoryStream(bytesNeeded);
					}
					if (!FillHeader(p0, ref p1, ref p2))
					{
						break;
					}
					// GetBuffer exposes the backing array, whose first 10 bytes are the fixed
					// header once FillHeader reports completion.
					byte[] header = headerStream.GetBuffer();
					if (header[0] != 31 || header[1] != 139 || header[2] != 8)
					{
						// A stream starting with bytes 80, 75 gets its own error message instead
						// of the general one.
						if (header[0] == 80 && header[1] == 75)
						{
							throw new InvalidCompressedDataException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(30822));
						}
						throw new InvalidCompressedDataException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(30974));
					}
					flags = (GZipFormat.GZipFlags)header[3];
					uint time = System.BitConverter.ToUInt32(header, 4);
					// A time of zero leaves ModificationTime null. Example: 100 gives UnixEpoch
					// plus 100 seconds.
					if (time != 0u)
					{
						modificationTime = new System.Nullable<System.DateTime>(GZipFormat.UnixEpoch.AddSeconds((double)time));
					}
					AdvanceHeaderState();
					break;
				}
				case GZipFormat.GZipHeaderState.ExtraLength:
					if (!FillHeader(p0, ref p1, ref p2))
					{
						break;
					}
					// The two bytes after the fixed header give the length of the extra field; its
					// bytes are then collected and not exposed.
					bytesNeeded = System.BitConverter.ToUInt16(headerStream.GetBuffer(), 10);
					headerState = GZipFormat.GZipHeaderState.Extra;
					break;
				case GZipFormat.GZipHeaderState.Extra:
					if (!FillHeader(p0, ref p1, ref p2))
					{
						break;
					}
					AdvanceHeaderState();
					break;
				case GZipFormat.GZipHeaderState.FileName:
				{
					// If no zero byte is in this chunk, the whole chunk is appended and the name
					// continues with the next input.
					int terminator = System.Array.IndexOf<byte>(p0, (byte)0, p1, p2);
					if (terminator < 0)
					{
						headerStream.Write(p0, p1, p2);
						return;
					}
					// Takes the bytes through the terminator. Example: start 10 and name bytes
					// "ab" plus zero end at position 13; the string length is 13 - 1 - 10 = 2.
					bytesNeeded = terminator + 1 - p1;
					FillHeader(p0, ref p1, ref p2);
					fileName = GZipFormat.HeaderEncoding.GetString(headerStream.GetBuffer(), pendingOffset, (int)headerStream.Position - 1 - pendingOffset);
					AdvanceHeaderState();
					break;
				}
				case GZipFormat.GZipHeaderState.Comment:
				{
					int terminator = System.Array.IndexOf<byte>(p0, (byte)0, p1, p2);
					if (terminator < 0)
					{
						headerStream.Write(p0, p1, p2);
						return;
					}
					bytesNeeded = terminator + 1 - p1;
					FillHeader(p0, ref p1, ref p2);
					comment = GZipFormat.HeaderEncoding.GetString(headerStream.GetBuffer(), pendingOffset, (int)headerStream.Position - 1 - pendingOffset);
					AdvanceHeaderState();
					break;
				}
				case GZipFormat.GZipHeaderState.HeaderCrc:
				{
					if (!FillHeader(p0, ref p1, ref p2))
					{
						break;
					}
					// The last two collected bytes are the stored CRC; all bytes before them are
					// hashed, and the low 16 bits are compared.
					int headerLength = (int)headerStream.Position - 2;
					crc.Process(headerStream.GetBuffer(), 0, headerLength);
					short headerCrc = (short)crc.Value;
					if (System.BitConverter.ToInt16(headerStream.GetBuffer(), headerLength) != headerCrc)
					{
						throw new InvalidCompressedDataException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(31030));
					}
					// Reset so the trailer CRC covers only the decompressed output.
					crc.Reset();
					headerState = GZipFormat.GZipHeaderState.Data;
					break;
				}
				case GZipFormat.GZipHeaderState.Data:
					// The rest of the chunk belongs to the deflate body, so the inflater takes it
					// and the loop stops.
					pendingBuffer = p0;
					pendingOffset = p1;
					pendingCount = p2;
					inflater.SetInput(p0, p1, p2, p3);
					state = inflater.State;
					return;
				case GZipFormat.GZipHeaderState.Trailer:
				{
					// Returns without finishing until all 8 bytes have arrived, possibly across
					// several inputs.
					if (!FillHeader(p0, ref p1, ref p2))
					{
						return;
					}
					// The trailer holds the CRC and then the output length modulo 2^32, both
					// little-endian. A mismatch in either raises InvalidCompressedDataException.
					int checksum = (int)crc.Value;
					if (System.BitConverter.ToInt32(headerStream.GetBuffer(), 0) != checksum)
					{
						throw new InvalidCompressedDataException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(31092));
					}
					if (System.BitConverter.ToUInt32(headerStream.GetBuffer(), 4) != outputLength)
					{
						throw new InvalidCompressedDataException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(31134));
					}
					state = CoderState.Finished;
					// pendingOffset and pendingCount now mark the bytes after the trailer, which
					// EndStream reports.
					pendingOffset = p1;
					pendingCount = p2;
					return;
				}
				default:
					break;
				}
			}
		}

		public int ReadOutput(byte[] p0, int p1, int p2)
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
					throw ArgumentErrors.OutOfRange(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13806), p1, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25946));
				}
				if (p2 < 0)
				{
					throw ArgumentErrors.OutOfRange(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13822), p2, eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(13900));
				}
				if (p1 + p2 > p0.Length)
				{
					throw new System.ArgumentException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(25988));
				}
				result = inflater.ReadOutput(p0, p1, p2);
				state = inflater.State;
				// The CRC and length track only the bytes actually produced, counted at the
				// destination offset.
				crc.Process(p0, p1, result);
				outputLength += (uint)result;
			}
			// When the inflater finishes, the unused input it reports is fed back through SetInput
			// in the Trailer state. Example: 100 pending bytes at offset 0 with 12 remaining
			// re-feed bytes 88 to 99.
			if (state == CoderState.Finished)
			{
				// Rewound so that the trailer check reads its 8 bytes from offset 0; state becomes
				// NeedsInput because SetInput accepts input only in that state.
				headerStream.Position = 0L;
				bytesNeeded = 8;
				headerState = GZipFormat.GZipHeaderState.Trailer;
				state = CoderState.NeedsInput;
				int remaining = inflater.EndStream();
				SetInput(pendingBuffer, pendingOffset + pendingCount - remaining, remaining, FlushMode.wficm);
			}
			return result;
		}

		/// <summary>
		/// Resets the member state so that the next SetInput parses a new fixed header. The return
		/// value is the count of input bytes after the trailer that were not consumed.
		/// </summary>
		public int EndStream()
		{
			if (state != CoderState.Finished)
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
			state = CoderState.NeedsInput;
			headerState = GZipFormat.GZipHeaderState.Header;
			return pendingCount;
		}

		public bool IsAtMemberBoundary
		{
			get
			{
				// Header also covers a partially read fixed header, because that state holds until
				// all 10 bytes are collected.
				return state == CoderState.Finished || headerState == GZipFormat.GZipHeaderState.Header;
			}
		}

		/// <summary>
		/// Moves on to the next member's header, reading from p0 into p1 until body data is
		/// reached. Returns false if the stream ends first. Body bytes read into p1 go to the
		/// inflater and stay referenced as pending input.
		/// </summary>
		public bool ReadNextHeader(System.IO.Stream p0, byte[] p1)
		{
			if (eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(676))
			{
				throw new System.InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(31326));
			}
			if (state == CoderState.Finished)
			{
				// The pending slice is saved before EndStream clears pendingBuffer, so the bytes
				// after the previous trailer can start the new header.
				byte[] array = pendingBuffer;
				int end = pendingOffset + pendingCount;
				int remaining = EndStream();
				SetInput(array, end - remaining, remaining, FlushMode.wficm);
			}
			else if (headerState != GZipFormat.GZipHeaderState.Header)
			{
				throw new System.InvalidOperationException(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(31326));
			}
			while (headerState != GZipFormat.GZipHeaderState.Data)
			{
				int read = p0.Read(p1, 0, p1.Length);
				if (read <= 0)
				{
					return false;
				}
				SetInput(p1, 0, read, FlushMode.wficm);
			}
			return true;
		}
	}

	internal class GZipFormat
	{
		public GZipFormat()
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
		}

		static GZipFormat()
		{
			eC7UMYxffwgYWLHCJH.edVKxZeMKiqSgyh97v.SLV0fFIsptsZtjvFft17();
			// Header times are seconds since this UTC instant; HeaderEncoding encodes and decodes
			// the name and comment strings.
			GZipFormat.UnixEpoch = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
			GZipFormat.HeaderEncoding = Rebex.EncodingTools.GetEncoding(eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eS7tS8GM4(15692));
		}

		internal static readonly System.DateTime UnixEpoch;

		internal static readonly System.Text.Encoding HeaderEncoding;

		/// <summary>
		/// The declaration order is the order of parsing, and AdvanceHeaderState relies on it
		/// through &lt; and &gt;= comparisons.
		/// </summary>
		internal enum GZipHeaderState
		{
			Header,
			ExtraLength,
			Extra,
			FileName,
			Comment,
			HeaderCrc,
			Data,
			Trailer
		}

		[Flags]
		internal enum GZipFlags
		{
			None = 0,
			Text = 1,
			HeaderCrc = 2,
			Extra = 4,
			FileName = 8,
			Comment = 16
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
