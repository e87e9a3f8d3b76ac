/*
 * Carries one transfer problem to a handler and receives its answer. The constructor fixes the
 * exception, action, problem type, paths, items, the pdfhk flags of allowed responses, the
 * separators and the optional checksum algorithm. Only SelectedAction and StringValue can be set
 * afterwards. ValidateAction and ValidateString let callers check a proposed response against
 * AvailableActions and DirectorySeparators, but the setters do not call them. TraversingEventArgs
 * is a separate read-only snapshot of a traversal's action, state, item and running totals.
 */
using System;
using Rebex.IO;

namespace pelletro
{
  internal class TransferProblemArgs : EventArgs
  {
    Exception _exception;
    TransferAction _action;
    TransferProblemType _problemType;
    string _localPath;
    LocalItem _localItem;
    string _remotePath;
    FileSystemItem _item;
    pdfhk _availableActions;
    char[] _directorySeparators;
    ChecksumAlgorithm? _checksumAlgorithm;
    object _userState;
    /// <summary>
    /// Starts as the value passed to the constructor and is overwritten by whoever resolves the
    /// problem.
    /// </summary>
    pdfhk _selectedAction;
    /// <summary>
    /// Holds the new name or directory given with the response and gets no value from the
    /// constructor.
    /// </summary>
    string _stringValue;

    public TransferProblemArgs( Exception exception, TransferAction action, TransferProblemType problemType, string localPath, LocalItem localItem, string remotePath, FileSystemItem item, pdfhk selectedAction, pdfhk availableActions, char[] directorySeparators, ChecksumAlgorithm? checksumAlgorithm, object userState )
    {
      Exception = exception;
      Action = action;
      ProblemType = problemType;
      LocalPath = localPath;
      LocalItem = localItem;
      RemotePath = remotePath;
      Item = item;
      SelectedAction = selectedAction;
      AvailableActions = availableActions;
      DirectorySeparators = directorySeparators;
      ChecksumAlgorithm = checksumAlgorithm;
      UserState = userState;
    }

    public Exception Exception
    {
      get { return _exception; }
      private set { _exception = value; }
    }

    public TransferAction Action
    {
      get { return _action; }
      private set { _action = value; }
    }

    public TransferProblemType ProblemType
    {
      get { return _problemType; }
      private set { _problemType = value; }
    }

    public string LocalPath
    {
      get { return _localPath; }
      private set { _localPath = value; }
    }

    public LocalItem LocalItem
    {
      get { return _localItem; }
      private set { _localItem = value; }
    }

    public string RemotePath
    {
      get { return _remotePath; }
      private set { _remotePath = value; }
    }

    public FileSystemItem Item
    {
      get { return _item; }
      private set { _item = value; }
    }

    public pdfhk AvailableActions
    {
      get { return _availableActions; }
      private set { _availableActions = value; }
    }

    public char[] DirectorySeparators
    {
      get { return _directorySeparators; }
      private set { _directorySeparators = value; }
    }

    public ChecksumAlgorithm? ChecksumAlgorithm
    {
      get { return _checksumAlgorithm; }
      private set { _checksumAlgorithm = value; }
    }

    public object UserState
    {
      get { return _userState; }
      private set { _userState = value; }
    }

    public pdfhk SelectedAction
    {
      get { return _selectedAction; }
      set { _selectedAction = value; }
    }

    public string StringValue
    {
      get { return _stringValue; }
      set { _stringValue = value; }
    }



    // check if the action is available
    public void ValidateAction( pdfhk action, string propertyName )
    {
      // Enum.IsDefined accepts only values declared in pdfhk, so an OR of several flags is refused
      // unless that combination is itself declared. The exception always names
      // 'NewNameOrDirectory' as the parameter, while propertyName goes into the message.
      if ( !Enum.IsDefined( typeof( pdfhk ), action ) )
      {
        throw new ArgumentException( TextHelper.Format( "Value of '{0}' property is not one of the defined pdfhk attribute.", new object[] { propertyName } ), "NewNameOrDirectory" );
      }

      if ( !IsActionAvailable( action ) )
      {
        throw new InvalidOperationException( TextHelper.Format( "Action '{0}' cannot be set because it is not available in this problem situation.", new object[] { propertyName } ) );
      }
    }

    // check if the string is valid for creating directory or file
    public void ValidateString( string stringValue )
    {
      // Null gets its own ArgumentNullException, so the IsNullOrEmpty test below can only trip on
      // an empty string.
      if ( stringValue == null )
      {
        throw new ArgumentNullException( "NewNameOrDirectory", "Argument cannot be null." );
      }

      if ( String.IsNullOrEmpty( stringValue ) )
      {
        throw new ArgumentException( "An empty string is not allowed as new name or directory.", "NewNameOrDirectory" );
      }

      // Any directory separator is refused, so the value must be a single path segment. With '/'
      // among the separators, 'a/b' fails and 'ab' passes.
      if ( stringValue.IndexOfAny( DirectorySeparators ) >= 0 )
      {
        throw new ArgumentException( TextHelper.Format( "New name or directory '{0}' contains unallowed characters.", new object[] { stringValue } ), "NewNameOrDirectory" );
      }
    }

    // if action set, it is available
    public bool IsActionAvailable( pdfhk action )
    {
      // True when every bit of action is in AvailableActions. With available flags 5, action 4
      // gives 4 & 5 = 4 and passes, action 2 gives 0 and fails, and a zero action always passes.
      return ( action & AvailableActions ) == action;
    }
  }
}

namespace Rebex.IO
{
  /// <summary>
  /// Arguments of the traversing event.
  /// </summary>
  public class TraversingEventArgs : EventArgs
  {
    TransferAction _action;
    TraversingState _state;
    FileSystemItem _item;

    int _filesTotal;
    long _bytesTotal;

    object _userState;

    /// <summary>
    /// Internal, so only library code can create it. All values are copied in once and exposed
    /// read-only, so a handler cannot alter the totals it is shown.
    /// </summary>
    internal TraversingEventArgs( TransferAction action, TraversingState state, FileSystemItem item, int filesTotal, long bytesTotal, object userState )
    {
      _action = action;
      _state = state;
      _item = item;
      _filesTotal = filesTotal;
      _bytesTotal = bytesTotal;
      _userState = userState;
    }

    /// <summary>
    /// Gets the action which caused the event to be fired.
    /// </summary>
    public TransferAction Action
    {
      get { return _action; }
    }

    /// <summary>
    /// Gets the current traversing state.
    /// </summary>
    public TraversingState TraversingState
    {
      get { return _state; }
    }

    /// <summary>
    /// Gets the item currently being processed.
    /// </summary>
    public FileSystemItem Item
    {
      get { return _item; }
    }

    /// <summary>
    /// Gets the actual value, which represents total number of files involved in the action.
    /// </summary>
    public int FilesTotal
    {
      get { return _filesTotal; }
    }

    /// <summary>
    /// Gets the actual value, which represents total number of bytes of files involved in the action.
    /// </summary>
    public long BytesTotal
    {
      get { return _bytesTotal; }
    }

    /// <summary>
    /// Gets the user state object.
    /// </summary>
    public object UserState
    {
      get { return _userState; }
    }
  }

}
