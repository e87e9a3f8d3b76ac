namespace Rebex.IO
{
	/// <summary>
	/// Stage of the traversal of the source items.
	/// </summary>
	public enum TraversingState
	{
		HierarchyRetrieving,
		HierarchyRetrieved,
		DirectoryRetrieving,
		DirectoryRetrieved,
	}

	/// <summary>
	/// Stage of a delete operation.
	/// </summary>
	public enum DeleteProgressState
	{
		FileDeleting,
		DirectoryProcessing,
		FileDeleted,
		DirectoryDeleted,
		Completed,
	}

	/// <summary>
	/// Stage of a transfer operation.
	/// </summary>
	public enum TransferProgressState
	{
		FileTransferring,
		FileTransferred,
		DirectoryProcessing,
		Completed,
	}
}
