namespace Rebex.IO
{
	/// <summary>
	/// The problem a transfer operation ran into.
	/// </summary>
	public enum TransferProblemType
	{
		FileExists,
		CannotCreateFile,
		CannotCreateDirectory,
		CannotFindFile,
		CannotFindDirectory,
		CannotReadFromDirectory,
		CannotTransferFile,
		CannotDeleteFile,
		CannotDeleteDirectory,
		CannotCalculateChecksum,
		CannotResolveLink,
		LinkDetected,
		InfiniteLoopDetected,
		NotFileOrDirectory,
		OperationCanceled,
	}
}
