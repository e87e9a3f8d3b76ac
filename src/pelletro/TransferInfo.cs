/*
 * Builds and carries the mutable state of a single transfer, listing or delete step: a
 * TransferInfo records the action, the item being handled, its local and remote paths, and running
 * file and byte counters. The static factories ForFile, ForStream, ForDirectory and ForListing
 * pick the item for the action and seed the totals. FileDescriptor stands in for items with no
 * local file behind them, and GetItemName cuts the name from the last separator of a path.
 * Counters and paths stay settable after construction, while action, item and locking change only
 * through the constructor, SetItem and SetLocking. FileMaskValidator rejects file masks that the
 * traversal modes cannot honour.
 */
using System;
using System.IO;
using Rebex.IO;


namespace pelletro
{
  /// <summary>
  /// Counters start at zero and paths at null until a factory or caller fills them, and the class
  /// does no range checking on them.
  /// </summary>
  internal class TransferInfo
  {
    bool _isForSingleOperation;
    bool _isLocking;
    TransferAction _action;
    FileSystemItem _item;
    string _localPath;
    string _remotePath;
    long _bytesTotal;
    long _bytesOverwritten;
    int _filesTotal;
    int _filesTransferred;
    int _filesDeleted;
    long _bytesTransferred;
    long _starting;
    long _lastActivity;
    long _verificationBytesTotal;
    object _userState;

    public bool IsForSingleOperation
    {
      get { return _isForSingleOperation; }
      private set { _isForSingleOperation = value; }
    }

    public bool IsLocking
    {
      get { return _isLocking; }
      private set { _isLocking = value; }
    }

    public TransferAction Action
    {
      get { return _action; }
      private set { _action = value; }
    }

    public FileSystemItem Item
    {
      get { return _item; }
      private set { _item = value; }
    }

    /// <summary>
    /// Resolves to the write destination: the remote path when uploading, otherwise the local path.
    /// Downloads, deletes and listings therefore report LocalPath here, which ForDirectory and
    /// ForListing leave null.
    /// </summary>
    public string TargetPath
    {
      get { return ( Action == TransferAction.Uploading ) ? RemotePath : LocalPath; }
    }

    public string LocalPath
    {
      get { return _localPath; }
      set { _localPath = value; }
    }

    public string RemotePath
    {
      get { return _remotePath; }
      set { _remotePath = value; }
    }

    public long BytesTotal
    {
      get { return _bytesTotal; }
      set { _bytesTotal = value; }
    }

    public long BytesOverwritten
    {
      get { return _bytesOverwritten; }
      set { _bytesOverwritten = value; }
    }

    public int FilesTotal
    {
      get { return _filesTotal; }
      set { _filesTotal = value; }
    }

    public int FilesTransferred
    {
      get { return _filesTransferred; }
      set { _filesTransferred = value; }
    }

    public int FilesDeleted
    {
      get { return _filesDeleted; }
      set { _filesDeleted = value; }
    }

    public long BytesTransferred
    {
      get { return _bytesTransferred; }
      set { _bytesTransferred = value; }
    }

    public long Starting
    {
      get { return _starting; }
      set { _starting = value; }
    }

    public long LastActivity
    {
      get { return _lastActivity; }
      set { _lastActivity = value; }
    }

    public long VerificationBytesTotal
    {
      get { return _verificationBytesTotal; }
      set { _verificationBytesTotal = value; }
    }

    public object UserState
    {
      get { return _userState; }
      set { _userState = value; }
    }


    public bool IsUploading
    {
      get { return Action == TransferAction.Uploading; }
    }

    public bool IsDownloading
    {
      get { return Action == TransferAction.Downloading; }
    }

    public bool IsDeleting
    {
      get { return Action == TransferAction.Deleting; }
    }

    public bool IsListing
    {
      get { return Action == TransferAction.Listing; }
    }


    public TransferInfo( TransferAction action, bool isForSingleOperation, bool isLocking )
    {
      this.Action = action;
      this.IsForSingleOperation = isForSingleOperation;
      this.IsLocking = isLocking;
    }

    /// <summary>
    /// MemberwiseClone copies fields shallowly, so the clone shares the same Item and UserState
    /// objects. Changing counters on the copy leaves the original alone, but a length set on a
    /// shared FileDescriptor shows in both.
    /// </summary>
    public TransferInfo Clone()
    {
      return (TransferInfo) this.MemberwiseClone();
    }

    public void SetItem( FileSystemItem item, string remotePath, string localPath )
    {
      this.Item = item;
      this.RemotePath = remotePath;
      this.LocalPath = localPath;
    }

    public void SetLocking( bool value )
    {
      this.IsLocking = value;
    }

    public static TransferInfo ForFile( TransferAction action, string remotePath, string localPath, char[] directorySeparators )
    {
      // Single-file operations are marked single-operation and locking, and count as one file.
      var info = new TransferInfo( action, true, true );
      info.FilesTotal = 1;

      switch ( action )
      {
        case TransferAction.Uploading:
          {
            // With no local path, the item is a nameless placeholder whose length -1 marks the
            // size as unknown.
            if ( localPath == null )
            {
              info.SetItem( FileDescriptor.CreateFile( null, null, -1 ), remotePath, localPath );
            }
            else
            {
              info.SetItem( new LocalItem( localPath ), remotePath, localPath );
            }

            break;
          }

        // Every action other than upload describes the remote file, named after its last path
        // segment, again with length -1.
        default:
          {
            info.SetItem( FileDescriptor.CreateFile( remotePath, GetItemName( remotePath, directorySeparators ), -1 ), remotePath, localPath );

            break;
          }
      }


      // Copied from the item, so it is -1 for every FileDescriptor built above and the local
      // item's length for a LocalItem.
      info.BytesTotal = info.Item.Length;

      return info;
    }

    public static TransferInfo ForStream( TransferAction action, string remotePath, Stream stream, bool lockFiles, char[] directorySeparators )
    {
      // A null stream yields null rather than an exception, so callers must check the result.
      if ( stream == null )
      {
        return null;
      }
      else
      {
        // When gwytt.GetFileName returns null, ForFile builds the placeholder FileDescriptor
        // instead of a LocalItem.
        var localPath = gwytt.GetFileName( stream );
        var info = ForFile( action, remotePath, localPath, directorySeparators );

        // Only the placeholder upload case gets a real size. The cast holds because a null
        // localPath made ForFile create a FileDescriptor, and a seekable stream can report its
        // Length. With lockFiles set or an unseekable stream, the total stays -1.
        if ( ( action == TransferAction.Uploading ) && ( localPath == null ) && ( !lockFiles ) && ( stream.CanSeek ) )
        {
          ( (FileDescriptor) info.Item ).SetLength( stream.Length );
          info.BytesTotal = info.Item.Length;
        }

        return info;
      }
    }

    public static TransferInfo ForDirectory( string remotePath, char[] directorySeparators )
    {
      // Same as ForListing except that the folder counts as one file.
      var info = new TransferInfo( TransferAction.Listing, true, true );

      info.SetItem( FileDescriptor.CreateFolder( remotePath, GetItemName( remotePath, directorySeparators ) ), remotePath, null );
      info.FilesTotal = 1;

      return info;
    }

    public static TransferInfo ForListing( string remotePath, char[] directorySeparators )
    {
      var info = new TransferInfo( TransferAction.Listing, true, true );

      info.SetItem( FileDescriptor.CreateFolder( remotePath, GetItemName( remotePath, directorySeparators ) ), remotePath, null );

      return info;
    }

    public static TransferInfo ForCancel( bool isLocking )
    {
      // Uses the default TransferAction value, and IsLocking is the negation of the argument, so
      // ForCancel(true) yields a non-locking info.
      return new TransferInfo( default( TransferAction ), true, !isLocking );
    }

    static private string GetItemName( string path, char[] directorySeparators )
    {
      // For 'ab/cd.txt', if LastSeparatorIndex reports 2, the name is 'cd.txt'. A negative index
      // means no separator was found, and the whole path is the name.
      if ( path == null )
      {
        return null;
      }

      int index = TextHelper.LastSeparatorIndex( path, directorySeparators );

      if ( index < 0 )
      {
        return path;
      }
      else
      {
        return path.Substring( index + 1 );
      }
    }
  }

  /// <summary>
  /// Lightweight FileSystemItem holding only a path, name, length and file-or-folder flag. It
  /// reports no timestamps and is never a link, and folders always get length 0.
  /// </summary>
  internal class FileDescriptor : FileSystemItem
  {
    string _path;
    string _name;
    long _length;
    bool _isFile;

    FileDescriptor( bool isFile, string path, string name, long length )
    {
      this._path = path;
      this._name = name;
      this._length = length;
      this._isFile = isFile;
    }

    public static FileDescriptor CreateFile( string path, string name, long length )
    {
      return new FileDescriptor( true, path, name, length );
    }

    public static FileDescriptor CreateFolder( string path, string name )
    {
      return new FileDescriptor( false, path, name, 0 );
    }

    /// <summary>
    /// Lets ForStream fill in the size after creation; because Clone shares the instance, every
    /// copy sees the new length.
    /// </summary>
    public void SetLength( long length )
    {
      _length = length;
    }

    public override string Name
    {
      get { return _name; }
    }

    public override string Path
    {
      get { return _path; }
    }

    public override long Length
    {
      get { return _length; }
    }

    protected override DateTime? GetLastWriteTime()
    {
      return null;
    }

    protected override DateTime? GetLastAccessTime()
    {
      return null;
    }

    protected override DateTime? GetCreationTime()
    {
      return null;
    }

    public override bool IsFile
    {
      get { return _isFile; }
    }

    public override bool IsDirectory
    {
      get { return !_isFile; }
    }

    public override bool IsLink
    {
      get { return false; }
    }
  }

  /// <summary>
  /// Throws ArgumentException carrying paramName when a mask cannot be used, while null or empty
  /// masks pass unchecked.
  /// </summary>
  static class FileMaskValidator
  {
    public static void Validate( string fileMask, TraversalMode traversalMode, string paramName )
    {
      // Without explicit separators, Rebex.SpecialFolders.unixSlashes is used.
      ValidateCore( fileMask, traversalMode, Rebex.SpecialFolders.unixSlashes, paramName );
    }

    public static void Validate( string fileMask, TraversalMode traversalMode, char[] directorySeparators, string paramName )
    {
      ValidateCore( fileMask, traversalMode, directorySeparators, paramName );
    }

    private static void ValidateCore( string fileMask, TraversalMode traversalMode, char[] directorySeparators, string paramName )
    {
      if ( String.IsNullOrEmpty( fileMask ) )
      {
        return;
      }

      // A character from Rebex.SpecialFolders.altSlashes is rejected only when it comes before the
      // last directory separator, that is, when the mask spans a folder boundary.
      int firstIndex = fileMask.IndexOfAny( Rebex.SpecialFolders.altSlashes );

      if ( firstIndex >= 0 )
      {
        int lastSeparatorIndex = TextHelper.LastSeparatorIndex( fileMask, directorySeparators );

        if ( firstIndex < lastSeparatorIndex )
        {
          throw new ArgumentException( TextHelper.Format( "Filemask '{0}' cannot contain the directory separator, because it automatically matches all sub-directories.", new object[] { fileMask } ), paramName );
        }
      }

      // Under the two MatchFiles modes, masks that can only name a directory are refused: those
      // ending in a separator, '.' alone, '..', or a separator followed by '.' or '..'.
      if ( ( traversalMode == TraversalMode.MatchFilesDeep ) || ( traversalMode == TraversalMode.MatchFilesShallow ) )
      {
        bool invalid = false;
        int index = fileMask.Length - 1;

        if ( Contains( directorySeparators, fileMask[index] ) )
        {
          // mask is 'abc/'
          invalid = true;
        }
        else if ( fileMask[index] == '.' )
        {
          // mask ends with a dot
          index--;

          // Traces: '.' fails in case 1 and '..' fails in case 2. In the default case, 'x/.' has a
          // separator before the dot and fails, 'a..' checks fileMask[0]='a' and passes, and
          // 'x/..' checks fileMask[1]='/' and fails. Here index is at least 1, so index - 1 is
          // never negative.
          switch ( fileMask.Length )
          {
            case 1:
              // mask is '.'
              invalid = true;
              break;

            case 2:
              // mask is '..' or '/.'
              invalid = ( fileMask[index] == '.' ) || Contains( directorySeparators, fileMask[index] );
              break;

            default:
              if ( Contains( directorySeparators, fileMask[index] ) )
              {
                // mask ends with '/.'
                invalid = true;
              }
              else if ( fileMask[index] == '.' )
              {
                // mask ends with two dots, is it '/..'?
                invalid = Contains( directorySeparators, fileMask[index - 1] );
              }
              break;
          }
        }

        if ( invalid )
        {
          throw new ArgumentException( TextHelper.Format( "Directory name limitation does not allow FileMask '{0}'.", new object[] { fileMask } ), paramName );
        }
      }
    }

    /// <summary>
    /// Linear scan through Array.IndexOf, using the element type's default equality.
    /// </summary>
    private static bool Contains<T>( T[] arr, T item )
    {
      return System.Array.IndexOf<T>( arr, item ) >= 0;
    }
  }
}
