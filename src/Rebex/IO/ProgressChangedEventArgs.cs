using System;

namespace Rebex.IO
{
	/// <summary>
	/// Base of the arguments of the progress events of file operations.
	/// </summary>
	public class ProgressChangedEventArgs : EventArgs
	{
	}
}
