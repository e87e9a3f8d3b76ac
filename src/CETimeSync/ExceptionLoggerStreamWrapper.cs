using System;
using System.IO;
using StringEncoding = Rebex.EncodingTools;

namespace CETimeSync {
	/// <summary>
	/// This class passes to the inner stream only the data written between
	/// the exception start and end tags.
	/// </summary>
	internal class ExceptionLoggerStreamWrapper : StreamWrapper {
		/// <summary>
		/// Match state meaning no partial tag is in progress. Otherwise a match counter holds the
		/// index of the last tag byte matched.
		/// </summary>
		const int StopAccepting = -1;

		Stream inner;
		byte[] startSequence;
		int startSequenceMatched;

		byte[] stopSequence;
		int stopSequenceMatched;

		/// <summary>
		/// Creates new instance of ExceptionLoggerStreamWrapper.
		/// </summary>
		/// <param name="inner">Inner stream</param>
		/// <param name="typeName">Inner stream type name.</param>
		public ExceptionLoggerStreamWrapper(Stream inner, string typeName) {
			if (inner == null) throw new ArgumentNullException("inner");

			this.inner = inner;

			// Both tags are built once. The match counters persist across Write calls, so a tag
			// split between writes is still found.
			startSequence = StringEncoding.ASCII.GetBytes("<exceptio" + typeName + ">");
			startSequenceMatched = StopAccepting;

			stopSequence = StringEncoding.ASCII.GetBytes("</exceptio" + typeName + ">");
			stopSequenceMatched = StopAccepting;
		}
		#region Stream members

		public override bool CanRead { get { return false; } }

		public override bool CanSeek { get { return false; } }

		public override bool CanWrite { get { return true;  } }

		public override long Length { get { throw new NotSupportedException(); } }

		public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

		/// <summary>
		/// Flushes the inner stream.
		/// </summary>
		public override void Flush() {
			inner.Flush();
		}

		public override int Read(byte[] buffer, int offset, int count) {
			throw new NotSupportedException();
		}

		public override long Seek(long offset, SeekOrigin origin) {
			throw new NotSupportedException();
		}

		public override void SetLength(long v) {
			throw new NotSupportedException();
		}

		public override void Write(byte[] buffer, int offset, int count) {
			if (CFG.LOG_EXCEPTIONS == false)
				return;

			// Once the whole stop tag has been seen, every later write is dropped.
			if (stopSequenceMatched == stopSequence.Length - 1)	{ // no more writing to stream
				return;
			}

			int start = offset;
			int end = offset + count;

			// Skipped once the start tag has been seen, so the whole buffer goes on to the stop
			// search.
			if (startSequenceMatched < startSequence.Length - 1) {
				for (; start < end; start++) {
					// Outside a partial match, only the tag's first byte can begin a new one.
					if (startSequenceMatched != StopAccepting || buffer[start] == startSequence[0]) {
						if (startSequenceMatched <= startSequence.Length - 2)	{
							if (buffer[start] == startSequence[startSequenceMatched + 1])
								startSequenceMatched++;
							else
								startSequenceMatched = StopAccepting;
						}
						if (startSequenceMatched == startSequence.Length - 1) {
							start++; // move start to the first character after the sequence
							break;
						}
					}
				}
			}

			// If the start tag is still incomplete, start has reached end and count becomes 0.
			count = count - (start - offset);
			offset = start;

			if (stopSequenceMatched < stopSequence.Length - 1) {
				for (; start < end; start++) {
					if (stopSequenceMatched != StopAccepting || buffer[start] == stopSequence[0]) {
						if (stopSequenceMatched <= stopSequence.Length - 2) {
							if (buffer[start] == stopSequence[stopSequenceMatched + 1])
								stopSequenceMatched++;
							else
								stopSequenceMatched = StopAccepting;
						}
						if (stopSequenceMatched == stopSequence.Length - 1)	{
							// Keeps only the bytes before the stop tag. Example: offset 10 and a
							// 12-byte tag ending at index 30 give 20 - 11 = 9 bytes, indexes 10 to
							// 18. If the tag began in an earlier call, this can be zero or
							// negative.
							count = (start - offset) - (stopSequence.Length - 1);
							break;
						}
					}
				}
			}			

			// there is nothing to write
			if (offset >= buffer.Length)
				return;
			// there is nothing new to write
			if (count <= 0)
				return;

			inner.Write(buffer, offset, count);
		}
		#endregion

		/// <summary>
		/// The wrapper is flushed, then the inner stream is closed.
		/// </summary>
		protected override void CloseCore() {
			// Also closes the inner stream, which the wrapper owns.
			this.Flush();
			inner.Close();
			base.CloseCore();
		}

	}
}
