namespace Rebex.IO
{
  /// <summary>
  /// Arguments of the delete progress event.
  /// </summary>
  public class DeleteProgressChangedEventArgs :
    ProgressChangedEventArgs
  {
    DeleteProgressState _state;
    /// <summary>
    /// The item is the one named by DeleteState at the time the event is raised.
    /// </summary>
    FileSystemItem _item;
    int _filesTotal;
    int _filesProcessed;
    int _filesDeleted;

    internal DeleteProgressChangedEventArgs( DeleteProgressState state, FileSystemItem item, int filesTotal, int filesProcessed, int filesDeleted )
    {
      _state = state;
      _item = item;
      _filesTotal = filesTotal;
      _filesProcessed = filesProcessed;
      _filesDeleted = filesDeleted;
    }

    /// <summary>
    /// Gets the action which caused the event to be fired.
    /// </summary>
    public DeleteProgressState DeleteState
    {
      get { return _state; }
    }

    /// <summary>
    /// Gets the item currently being deleted.
    /// </summary>
    public FileSystemItem Item
    {
      get { return _item; }
    }

    /// <summary>
    /// Gets the expected number of files to process during the operation.
    /// </summary>
    public int FilesTotal
    {
      get { return _filesTotal; }
    }

    /// <summary>
    /// Gets the number of files done so far.
    /// </summary>
    public int FilesProcessed
    {
      get { return _filesProcessed; }
    }

    /// <summary>
    /// Gets the number of files deleted so far.
    /// </summary>
    public int FilesDeleted
    {
      get { return _filesDeleted; }
    }

    /// <summary>
    /// Gets a value indicating the percentage of completeness of the delete operation that is already done.
    /// </summary>
    /// <remarks>Number from 0 to 100.</remarks>
    public double ProgressPercentage
    {
      // The percentage is based on files processed, not files deleted, so it can reach the end
      // even when some files were not deleted.
      get { return pelletro.ProgressEventArgsBuilder.Percentage( _filesProcessed, _filesTotal ); }
    }
  }
}
