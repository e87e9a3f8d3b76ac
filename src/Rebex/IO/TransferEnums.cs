using System;

namespace Rebex.IO
{
	/// <summary>
	/// The action a transfer operation performs.
	/// </summary>
	public enum TransferAction
	{
		Uploading,
		Downloading,
		Deleting,
		Listing,
	}

	/// <summary>
	/// Whether transferred items are copied or moved.
	/// </summary>
	public enum TransferMethod
	{
		Copy,
		Move,
	}

	/// <summary>
	/// What a move removes from the source: files and directories, or files only.
	/// </summary>
	public enum MoveMode
	{
		All,
		FilesOnly,
	}

	/// <summary>
	/// How links found during a transfer are handled.
	/// </summary>
	public enum LinkProcessingMode
	{
		FollowLinks,
		SkipLinks,
		ThrowExceptionOnLinks,
	}

	/// <summary>
	/// Kind of a file system link.
	/// </summary>
	public enum LinkType
	{
		Symbolic,
		Hard,
	}

	/// <summary>
	/// What a transfer does with a target file that already exists.
	/// </summary>
	public enum ActionOnExistingFiles
	{
		ThrowException,
		SkipAll,
		OverwriteAll,
		OverwriteOlder,
		OverwriteDifferentSize,
		ResumeIfPossible,
		Rename,
		OverwriteDifferentChecksum,
	}

	/// <summary>
	/// How far below the source path items are taken, and whether directories or only files match.
	/// </summary>
	public enum TraversalMode
	{
		Recursive,
		NonRecursive,
		MatchFilesShallow,
		MatchFilesDeep,
	}

	/// <summary>
	/// Timestamps of an item, combinable.
	/// </summary>
	[Flags]
	public enum ItemDateTimes
	{
		None = 0,
		Creation = 1,
		LastAccess = 2,
		LastWrite = 4,
	}

	/// <summary>
	/// What a path of a transfer request is tested for.
	/// </summary>
	internal enum FileSetMatchMode
	{
		MatchFile,
		MatchDirectory,
		TraverseDirectory,
	}
}
