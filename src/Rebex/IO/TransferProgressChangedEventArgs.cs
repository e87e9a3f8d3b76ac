namespace Rebex.IO
{
	/// <summary>
	/// Arguments of the transfer progress event.
	/// </summary>
	public class TransferProgressChangedEventArgs : ProgressChangedEventArgs
	{
		TransferProgressState _state;
		FileSystemItem _item;
		int _filesTotal;
		int _filesProcessed;
		long _bytesTotal;
		long _bytesProcessed;
		long _currentFileLength;
		long _currentFileBytesTransferred;
		long _bytesSinceLastEvent;
		int _bytesPerSecond;

		internal TransferProgressChangedEventArgs(TransferProgressState state, FileSystemItem item, int filesTotal, int filesProcessed, long bytesTotal, long bytesProcessed, long currentFileLength, long currentFileBytesTransferred, long bytesSinceLastEvent, int bytesPerSecond)
		{
			_state = state;
			_item = item;
			_filesTotal = filesTotal;
			_filesProcessed = filesProcessed;
			_bytesTotal = bytesTotal;
			_bytesProcessed = bytesProcessed;
			_currentFileLength = currentFileLength;
			_currentFileBytesTransferred = currentFileBytesTransferred;
			_bytesSinceLastEvent = bytesSinceLastEvent;
			_bytesPerSecond = bytesPerSecond;
		}

		public TransferProgressState TransferState
		{
			get { return _state; }
		}

		public FileSystemItem Item
		{
			get { return _item; }
		}

		public int FilesTotal
		{
			get { return _filesTotal; }
		}

		public int FilesProcessed
		{
			get { return _filesProcessed; }
		}

		public long BytesTotal
		{
			get { return _bytesTotal; }
		}

		public long BytesProcessed
		{
			get { return _bytesProcessed; }
		}

		/// <summary>
		/// Length of the current file, or -1 for directory and completion events.
		/// </summary>
		public long CurrentFileLength
		{
			get { return _currentFileLength; }
		}

		public long CurrentFileBytesTransferred
		{
			get { return _currentFileBytesTransferred; }
		}

		public long BytesSinceLastEvent
		{
			get { return _bytesSinceLastEvent; }
		}

		public int BytesPerSecond
		{
			get { return _bytesPerSecond; }
		}
	}
}
