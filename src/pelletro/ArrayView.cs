/*
 * Implements a value-type view over a run of items that is either one slice of a single array
 * (buffer, bufferOffset, itemCount) or a chain of other views read as one sequence (chain, with
 * bufferOffset and itemCount measured over their concatenation). Slice and the chain constructor
 * build chains without copying items, and the chain constructor turns a chain back into a
 * single-array view when TryGetContiguousBuffer finds its pieces are adjacent slices of one array.
 * Element access on a chain goes through Locate, which maps a view index to a sub-view and an
 * index within it. ChainEnumerator uses the same mapping to hand out trimmed pieces for bulk
 * copies. The remaining members visit items through the indexer or Enumerator to search, test,
 * fold, sum or build dictionaries.
 */
namespace pelletro
{
  using System;

  /// <summary>
  /// Provides a slice of a contiguous block of any data type (from which <see cref="T:ArrayView`1"/> is derived).
  /// </summary>
  /// <typeparam name="T">The item type.</typeparam>
  internal partial struct ArrayView<T> : IEquatable<ArrayView<T>>, System.Collections.Generic.IEnumerable<T>, System.Collections.IEnumerable, IArrayView<T>
  {
    private const int InvalidIndex = -1;
    private const string ChainedCastMessage = "Cannot cast chained (non-contiguous) ArrayView to ArraySegment. Consider using Coalesce method before casting.";
    private const string NoContiguousBufferMessage = "Contiguous buffer is not available. Consider using Coalesce method.";
    /// <summary>
    /// Thrown by NotFound and by the parameterless first-item method when the view is empty.
    /// </summary>
    private const string NoMatchMessage = "No matching item found in the collection.";
    private const string NoPredicateMatchMessage = "No items matched the predicate";
    private const string MoreThanOneMatchMessage = "Sequence contains more than one matching element.";
    private const string NoLastItemMessage = "No last item, sequence was empty.";
    /// <summary>
    /// Left at its default value: null buffer, null chain, offset and count 0, so the empty view
    /// reports IsContiguous as true and Array as null.
    /// </summary>
    private static readonly ArrayView<T> empty;
    private static System.Func<T, T> identityCache;

    public static ArrayView<T> Empty
    {
      // Empty results from the chain constructor and Slice are this value, so they compare equal
      // to any default-constructed view.
      get { return ArrayView<T>.empty; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:ArrayView`1"/> structure.
    /// </summary>
    /// <param name="array">The array.</param>
    /// <param name="offset">The offset.</param>
    /// <param name="count">The count.</param>
    public ArrayView(T[] array, int offset, int count)
    {
      // A null array is rejected here; the implicit conversion from T[] checks for null itself and
      // returns Empty instead.
      if (array == null)
      {
        throw new ArgumentNullException();
      }

      // offset may equal array.Length, which passes the next check only with count 0 and gives an
      // empty view positioned at the end of the array.
      if (offset < 0 || offset > array.Length)
      {
        throw new ArgumentException();
      }

      if (count < 0 || offset + count > array.Length)
      {
        throw new ArgumentException();
      }

      // A single-array view never has a chain; IsChained and every branch between the two forms
      // depend on chain being null here.
      buffer = array;
      bufferOffset = offset;
      itemCount = count;

      chain = null;
    }

    /// <summary>
    /// Created on first use by GetIdentity, which copies it into identityCache and returns that.
    /// </summary>
    private static System.Func<T, T> identityDelegate;
    /// <summary>
    /// Non-null only for a chained view: the sub-views whose items are read in order as one
    /// sequence. The array is shared, not copied, since Slice passes this same chain to the views
    /// it builds.
    /// </summary>
    private ArrayView<T>[] chain;
    private T[] buffer;
    /// <summary>
    /// For a single-array view, the index in buffer of item 0; for a chain, the number of leading
    /// items of the concatenated sub-views that the view skips.
    /// </summary>
    private int bufferOffset;
    private int itemCount;
    /// <summary>
    /// Builds a chain over subViews that skips offset leading items and keeps count items, or all
    /// remaining items when count is null, then turns the result into a single-array view when
    /// possible.
    /// </summary>
    private ArrayView(int offset, int? count, params ArrayView<T>[] subViews)
      : this()
    {
      if (offset < 0)
      {
        throw new ArgumentOutOfRangeException();
      }

      if (subViews == null || subViews.Length == 0)
      {
        this = ArrayView<T>.Empty;
        return;
      }

      // A single sub-view taken whole is returned as that view, avoiding a one-member chain. A
      // null count never equals an int here, so that case continues to the chain path.
      if (subViews.Length == 1)
      {
        if (offset == 0)
        {
          if (count == subViews[0].Count)
          {
            this = subViews[0];
            return;
          }
        }
      }

      if (count == 0)
      {
        this = ArrayView<T>.Empty;
        return;
      }

      // length starts at -offset so that after the loop it holds the items left after skipping;
      // for sub-views of 3 and 4 items and offset 2 it is 5.
      int length = -offset;
      for (int i = 0; i < subViews.Length; i++)
      {
        length += subViews[i].Count;
      }

      if (length == 0)
      {
        this = ArrayView<T>.Empty;
        return;
      }

      // With a null count the view takes all length items; an explicit count must lie between 0
      // and length.
      this.itemCount = count ?? length;

      if (itemCount < 0 || itemCount > length)
      {
        throw new ArgumentException();
      }

      // These fields are set before the contiguity test because TryGetContiguousBuffer and Locate
      // read chain, bufferOffset and itemCount from this instance.
      this.bufferOffset = offset;
      this.chain = subViews;

      T[] cvValues;
      int? cwNewOffset;
      // If all covered items lie side by side in one array, the chain is replaced by a plain view
      // over that array, so later indexing skips Locate.
      if (this.TryGetContiguousBuffer(out cvValues, out cwNewOffset))
      {
        this = new ArrayView<T>(cvValues, cwNewOffset.Value, this.itemCount);
      }
    }

    /// <summary>
    /// Gets the array underlying this <see cref="T:ArrayView`1"/>. Requires that the ArrayView is backed by a single array.
    /// </summary>
    public T[] Array
    {
      get
      {
        // A chained view has no single backing array, so the call throws instead of returning one
        // of its pieces.
        if (this.IsChained)
        {
          throw new InvalidOperationException();
        }

        // For the empty view this is null, since its buffer is never set.
        return buffer;
      }
    }

    /// <summary>
    /// Gets the offset into the underlying array.
    /// </summary>
    public int Offset
    {
      // For a chained view this is the skip count into the concatenated chain, not an index into
      // any array.
      get { return bufferOffset; }
    }

    /// <summary>
    /// Gets the count of elements accessible from this <see cref="T:ArrayView`1"/>.
    /// </summary>
    public int Count
    {
      get { return itemCount; }
    }

    public int Length { get { return itemCount; } }

    /// <summary>
    /// Gets a value indicating whether this <see cref="T:ArrayView`1"/> is a chain, that is, it is composed of multiple underlying arrays.
    /// </summary>
    public bool IsChained
    {
      // The empty view has a null chain, so it counts as not chained and therefore contiguous.
      get { return chain != null; }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="T:ArrayView`1"/> is contiguous. A contiguous <see cref="T:ArrayView`1"/> may be converted
    /// into <see cref="T:ArraySegment`1"/> or into an array.
    /// </summary>
    public bool IsContiguous
    {
      get { return !this.IsChained; }
    }

    public System.Collections.Generic.IEnumerable<ArrayView<T>> Segments
    {
      get
      {
        // State -2 marks a sequence not yet enumerated; the view is kept in sourceArgument until
        // an enumerator is handed out. For a contiguous or empty view the sequence yields nothing.
        return new ChainEnumerator(-2) { sourceArgument = this };
      }
    }

    /// <summary>
    /// Returns the view by value; the copy shares its buffer and chain arrays.
    /// </summary>
    public ArrayView<T> vmxcb { get { return this; } }

    public ArrayView<T> Coalesce()
    {
      // A chained view is copied into a new array and wrapped again, so the result no longer
      // shares storage with the chain's arrays; a single-array view is returned unchanged.
      return (this.IsChained == false) ? this : ((ArrayView<T>)this.ToArray());
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="T:ArrayView`1"/> is empty.
    /// </summary>
    public bool IsEmpty
    {
      get { return this.Count == 0; }
    }

    /// <summary>
    /// Retrieves <code>T</code> item by given zero-based index within this <see cref="T:ArrayView`1"/>
    /// </summary>
    /// <param name="index">The zero-based index of the item to retrieve or set.</param>
    /// <returns>The item found by the given zero-based index.</returns>
    /// <exception cref="T:System.IndexOutOfRangeException">index</exception>
    public T this[int index]
    {
      get
      {
        // An empty view throws for every index, which also keeps its null buffer from being read.
        if (!this.IsEmpty)
        {
          if (this.IsContiguous)
          {
            // Single-array access adds Offset to the index and reads buffer directly, without
            // going through CheckIndex.
            return buffer[this.Offset + index];
          }

          // Chained access checks the index against Count, uses Locate to find the sub-view, and
          // reads through that sub-view's own indexer, which may itself be chained.
          return this.GetChainedItem(index);
        }

        throw new IndexOutOfRangeException();
      }

      set
      {
        if (!this.IsEmpty)
        {
          if (this.IsContiguous)
          {
            buffer[this.Offset + index] = value;
            return;
          }

          // The write lands in the sub-view's array, so it is visible through every view sharing
          // that array.
          this.SetChainedItem(index, value);
        }
        else
        {
          throw new IndexOutOfRangeException();
        }
      }
    }

    /// <summary>
    /// Concatenates this <see cref="T:ArrayView`1"/> with another one without copying the underlying data, resulting in a "chain" ArrayView that.
    /// </summary>
    /// <param name="other">The other bArray.</param>
    /// <returns>The concatenetd ArrayView.</returns>
    public ArrayView<T> ConcatInFront(ArrayView<T> other)
    {
      // An empty side is dropped and the other side returned as it is; otherwise other is placed
      // before this in a two-member chain.
      if (other.IsEmpty)
      {
        return this;
      }

      return (this.IsEmpty) ? other : new ArrayView<T>(new ArrayView<T>[] { other, this });
    }

    /// <summary>
    /// Concatenates this <see cref="T:ArrayView`1"/> with another one without copying the underlying data, resulting in a "chain" ArrayView.
    /// </summary>
    /// <param name="other">The other bArray.</param>
    /// <returns>The concatenetd ArrayView.</returns>
    public ArrayView<T> Concat(ArrayView<T> other)
    {
      // An empty side is dropped and the other side returned as it is; otherwise this comes first
      // and other second in a two-member chain.
      if (other.IsEmpty)
      {
        return this;
      }

      return (this.IsEmpty) ? other : new ArrayView<T>(new ArrayView<T>[] { this, other });
    }

    /// <summary>
    /// Creates a new <see cref="T:ArrayView`1"/> containing a portion of this one.
    /// </summary>
    /// <param name="offset">The offset with respect to the current start of <see cref="T:ArrayView`1"/>.</param>
    /// <returns>The new <see cref="T:ArrayView`1"/>.</returns>
    public ArrayView<T> Slice(int offset)
    {
      // offset equal to Count is allowed and gives an empty slice at the end.
      if ((offset) < (0) || (offset) > (this.Count))
      {
        throw new ArgumentException();
      }

      return this.Slice(offset, this.Count - offset);
    }

    /// <summary>
    /// Creates a new <see cref="T:ArrayView`1"/> containing a portion of this one.
    /// </summary>
    /// <param name="offset">The offset with respect to the current start of <see cref="T:ArrayView`1"/>.</param>
    /// <param name="count">The count.</param>
    /// <returns>The new <see cref="T:ArrayView`1"/>.</returns>
    public ArrayView<T> Slice(int offset, int count)
    {
      if ((offset < 0) || (offset > this.Count))
      {
        throw new ArgumentException();
      }

      if (count < 0 || offset + count > this.Count)
      {
        throw new ArgumentException();
      }

      // Asking for the whole view returns it unchanged, so the result compares equal to this.
      if (offset == 0 && count == this.itemCount)
      {
        return this;
      }

      // For a single-array view the slice start is shifted by Offset; with Offset 4, Slice(2, 3)
      // covers array items 6 to 8.
      if (!this.IsChained)
      {
        return new ArrayView<T>(this.Array, offset + this.Offset, count);
      }

      // A slice starting at the end is returned as Empty before Locate, which maps index Count to
      // the last item rather than past it.
      if (offset == this.itemCount)
      {
        return ArrayView<T>.Empty;
      }

      int arrayIndex;
      int innerIndex;
      this.Locate(offset, out arrayIndex, out innerIndex);
      var sav = this.chain[arrayIndex];

      var svLength = sav.Count;
      // If the items from innerIndex to the end of that sub-view are fewer than count, the slice
      // spans sub-views and becomes a new chain over the same chain array. For sub-views of 3 and
      // 4 items with Offset 0, Slice(2, 3) starts in sub-view 0 at index 2 with 1 item left, so a
      // chain with offset 2 and count 3 results.
      if (svLength - innerIndex < count)
      {
        return new ArrayView<T>(offset + this.Offset, count, this.chain);
      }
      else
      {
        // Otherwise the slice fits inside one sub-view; for the same chain, Slice(1, 2) returns
        // sub-view 0 sliced at 1 for 2 items.
        return sav.Slice(innerIndex, count);
      }
    }

    /// <summary>
    /// Performs implicit conversion of a <see cref="T:System.ArraySegment`1"/> to <see cref="T:ArrayView`1"/>.
    /// </summary>
    /// <param name="arraySegment">The <see cref="T:System.ArraySegment`1"/> to be converted.</param>
    /// <returns>The result of the conversion.</returns>
    public static implicit operator ArrayView<T>(System.ArraySegment<T> arraySegment)
    {
      // Goes through the checked constructor, so a default ArraySegment, whose Array is null,
      // throws ArgumentNullException.
      return new ArrayView<T>(arraySegment.Array, arraySegment.Offset, arraySegment.Count);
    }

    /// <summary>
    /// Performs implicit conversion of a contiguous <see cref="T:ArrayView`1"/> to <see cref="T:System.ArraySegment`1"/>.
    /// </summary>
    /// <param name="arrayView">The <see cref="T:ArrayView`1"/> item to be converted.</param>
    /// <returns>The result of the conversion.</returns>
    /// <exception cref="T:System.InvalidOperationException">Only non-chained ArrayView can be converted.</exception>
    public static implicit operator System.ArraySegment<T>(ArrayView<T> arrayView)
    {
      if (arrayView.IsChained)
      {
        throw new InvalidOperationException();
      }

      var array = arrayView.Array;
      // The empty view has a null buffer; a zero-length array is used instead because
      // ArraySegment's constructor rejects null.
      if (array == null)
      {
        array = new T[0];
      }

      return new System.ArraySegment<T>(array, arrayView.Offset, arrayView.Count);
    }

    /// <summary>
    /// Performs implicit conversion of a <code>T</code> array to <see cref="T:ArrayView`1"/>
    /// </summary>
    /// <param name="sourceArray">The source array to be converted.</param>
    /// <returns>The result of conversion as <see cref="T:ArrayView`1"/></returns>
    public static implicit operator ArrayView<T>(T[] sourceArray)
    {
      // A null array becomes the empty view instead of throwing.
      if (sourceArray == null)
      {
        return ArrayView<T>.Empty;
      }

      return new ArrayView<T>(sourceArray);
    }

    /// <summary>
    /// Casts <see cref="T:ArrayView`1"/> to a <code>T</code> array.
    /// </summary>
    /// <param name="arrayView">The one to be casted.</param>
    /// <returns>The result of the conversion.</returns>
    public static explicit operator T[](ArrayView<T> arrayView)
    {
      return arrayView.ToArray();
    }

    /// <summary>
    /// Retrieves a newly created <code>T</code> array that is result of coalescing the <see cref="T:ArrayView`1"/> data into the cotiguous array.
    /// </summary>
    /// <returns>Retrieves the result of the conversion.</returns>
    public T[] ToArray()
    {
      // A new array is returned every time, even for an empty view.
      if (this.IsEmpty)
      {
        return new T[0];
      }
      else
      {
        var result = new T[this.Count];
        // Chained views are copied piece by piece: Segments yields each trimmed sub-view, and
        // destination then moves past the items just written.
        if (this.IsChained)
        {
          var destination = ArrayViewFactory.OverWholeArray<T>(result);
          foreach (var current in this.Segments)
          {
            current.CopyTo(destination);
            // After a piece of 3 items is copied into a destination of 7, destination becomes its
            // last 4 items.
            destination = destination.Slice(current.Count);
          }
        }
        else
        {
          // A single-array view is copied in one block starting at bufferOffset.
          System.Array.Copy(this.buffer, this.bufferOffset, result, 0, this.itemCount);
        }

        return result;
      }
    }

    /// <summary>
    /// Retrieves a contiguous <code>T</code> array that represents this <see cref="T:ArrayView`1"/>. If this <see cref="T:ArrayView`1"/> doesn't
    /// have an underlying contiguous array, a new one will be constructed by calling <see cref="M:ArrayView`1.whqjl"/> method.
    /// </summary>
    /// <returns>Retrieves the contiguous array corresponding to this ArrayView.</returns>
    public T[] AsArray()
    {
      if (this.IsEmpty)
      {
        return new T[0];
      }
      else
      {
        // The backing array can be returned only when the view covers all of it; since Offset plus
        // Count cannot exceed the array length, equal lengths imply Offset 0.
        if (this.IsChained || this.Count != this.Array.Length)
        {
          return this.ToArray();
        }
        else
        {
          // The caller receives the shared array itself, so writes to it change the view's items.
          return this.Array;
        }
      }
    }

    public void CopyTo(ArrayView<T> destination)
    {
      var length = destination.Count;
      // The destination must hold at least Count items; its extra items are left as they were.
      if (length < this.Count)
      {
        throw new ArgumentException();
      }

      if (this.IsEmpty)
      {
        return;
      }

      // Both sides single-array: one block copy from this view's offset to the destination's
      // offset.
      if (this.IsChained == false && destination.IsChained == false)
      {
        System.Array.Copy(this.buffer, this.bufferOffset, destination.buffer, destination.Offset, this.itemCount);
        return;
      }
      else
      {
        // Otherwise every item goes through both indexers, resolving chained positions one item at
        // a time.
        for (int index = 0; index < this.Count; index++)
        {
          destination[index] = this[index];
        }
      }
    }

    public bool Equals(ArrayView<T> other)
    {
      // Equality is by identity: the same buffer and chain references plus equal offset and count.
      // Views with equal items over different arrays are unequal, while any two default views are
      // equal.
      if (object.Equals(this.buffer, other.buffer)
        && object.Equals(this.chain, other.chain)
        && this.bufferOffset == other.bufferOffset)
      {
        return this.itemCount == other.itemCount;
      }

      return false;
    }

    public ArrayView<T>.Enumerator GetEnumerator()
    {
      return new ArrayView<T>.Enumerator(this);
    }

    System.Collections.Generic.IEnumerator<T> System.Collections.Generic.IEnumerable<T>.GetEnumerator()
    {
      return new ArrayView<T>.Enumerator(this);
    }

    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    /// <returns>
    /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
    /// </returns>
    public override int GetHashCode()
    {
      unchecked
      {
        // Mixes the same four fields Equals compares, using the arrays' reference hash codes, so
        // equal views get equal hash codes.
        var hashCode = this.chain != null ? this.chain.GetHashCode() : 0;
        hashCode = (hashCode * 397) ^ (this.buffer != null ? this.buffer.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ this.bufferOffset;
        hashCode = (hashCode * 397) ^ this.itemCount;
        return hashCode;
      }
    }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>
    /// A string that represents the current object.
    /// </returns>
    public override string ToString()
    {
      if (this.IsChained)
      {
        // For a chain, the Underlying value is the number of sub-views rather than an array
        // length.
        return TextHelper.Format("ArrayView<{0}> [Underlying: {1}, Offset: {2}, Count: {3}]", new object[] { typeof(T).Name, this.chain.Length, this.Offset, this.Count });
      }
      else
      {
        return TextHelper.Format("ArrayView<{0}> [Underlying Length: {1}, Offset: {2}, Count: {3}]", new object[] { typeof(T).Name, this.Array == null ? 0 : this.Array.Length, this.Offset, this.Count });
      }
    }

    /// <summary>
    /// Determines whether the specified <see cref="T:System.Object"/> is equal to this instance.
    /// </summary>
    /// <param name="obj">The <see cref="T:System.Object"/> to compare with this instance.</param>
    /// <returns><c>true</c> if the specified <see cref="T:System.Object"/> is equal to this instance; otherwise, <c>false</c>.</returns>
    public override bool Equals(object obj)
    {
      if (object.ReferenceEquals(null, obj))
      {
        return false;
      }

      // A boxed view is unboxed and compared by identity through the typed Equals.
      return (obj is ArrayView<T>) && Equals((ArrayView<T>)obj);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    public static bool operator ==(ArrayView<T> left, ArrayView<T> right)
    {
      return left.Equals(right);
    }

    public static bool operator !=(ArrayView<T> left, ArrayView<T> right)
    {
      return !left.Equals(right);
    }

    public bool lzdwq()
    {
      // True when the view holds at least one item.
      return !this.IsEmpty;
    }

    public bool hqpar(System.Func<T, bool> predicate)
    {
      if (predicate == null)
      {
        throw new System.ArgumentNullException("predicate");
      }

      // An empty view returns false without calling the predicate.
      if (this.IsEmpty)
      {
        return false;
      }

      // Stops at the first item the predicate accepts; later items are not passed to it.
      foreach (var item in this.GetEnumerator())
      {
        if (predicate(item))
        {
          return true;
        }
      }

      return false;
    }

    public T udaee()
    {
      if (this.IsEmpty)
      {
        // An empty view gives default(T), which cannot be told apart from a stored default item.
        return default(T);
      }

      return this[0];
    }

    public T utwfw()
    {
      if (this.IsEmpty)
      {
        throw new System.InvalidOperationException(NoMatchMessage);
      }

      return this[0];
    }

    public T tbqbp(System.Func<T, bool> predicate)
    {
      // Returns the first item the predicate accepts, and throws when none does.
      return this.FindFirst(predicate, true);
    }

    public T pypnb(System.Func<T, bool> predicate)
    {
      // Same scan, returning default(T) when nothing matches.
      return this.FindFirst(predicate, false);
    }

    public T aweew()
    {
      // Exactly one item is required: an empty view throws with NoPredicateMatchMessage, and more
      // than one item throws with MoreThanOneMatchMessage.
      if (this.IsEmpty)
      {
        throw new System.InvalidOperationException(NoPredicateMatchMessage);
      }

      if (this.Count > 1)
      {
        throw new System.InvalidOperationException(MoreThanOneMatchMessage);
      }

      return this[0];
    }

    public T dappx(System.Func<T, bool> predicate)
    {
      // Every item is tested, so the predicate keeps running after the first match in order to
      // detect a second.
      return this.FindSingle(predicate, true);
    }

    public T vskdm()
    {
      // Zero items give default(T), one item is returned, and more than one throws.
      if (this.IsEmpty)
      {
        return default(T);
      }

      if (this.Count > 1)
      {
        throw new System.InvalidOperationException(MoreThanOneMatchMessage);
      }

      return this[0];
    }

    public T xkgot(System.Func<T, bool> predicate)
    {
      // Same whole-view scan, returning default(T) when nothing matches but still throwing on a
      // second match.
      return this.FindSingle(predicate, false);
    }

    public T rrris()
    {
      if (this.IsEmpty)
      {
        // The last item sits at Count - 1; an empty view throws with NoLastItemMessage.
        throw new System.InvalidOperationException(NoLastItemMessage);
      }

      return this[this.Count - 1];
    }

    public T yrjgk()
    {
      if (this.IsEmpty)
      {
        return default(T);
      }

      return this[this.Count - 1];
    }

    public T jzlct(System.Func<T, bool> predicate)
    {
      // Scans backward from the end and throws when no item matches.
      return this.FindLast(predicate, true);
    }

    public T tyzas(System.Func<T, bool> predicate)
    {
      // Same backward scan, returning default(T) when nothing matches.
      return this.FindLast(predicate, false);
    }

    public bool bmpmn(T item)
    {
      return this.qarfp(item, System.Collections.Generic.EqualityComparer<T>.Default);
    }

    public bool qarfp(T item, System.Collections.Generic.EqualityComparer<T> comparer)
    {
      if (this.IsEmpty)
      {
        return false;
      }

      // A null comparer falls back to the default comparer instead of throwing.
      if (comparer == null)
      {
        comparer = System.Collections.Generic.EqualityComparer<T>.Default;
      }

      foreach (var current in this.GetEnumerator())
      {
        if (comparer.Equals(current, item))
        {
          return true;
        }
      }

      return false;
    }

    public bool nslur(System.Func<T, bool> predicate)
    {
      if (predicate == null)
      {
        throw new System.ArgumentNullException("predicate");
      }

      // An empty view satisfies the condition, so true is returned without calling the predicate.
      if (this.IsEmpty)
      {
        return true;
      }

      foreach (var item in this.GetEnumerator())
      {
        if (predicate(item) == false)
        {
          return false;
        }
      }

      return true;
    }

    public TReturn fdrhe<TReturn>(TReturn seed, System.Func<TReturn, T, TReturn> func)
    {
      if (func == null)
      {
        throw new System.ArgumentNullException("func");
      }

      // An empty view returns seed unchanged.
      if (this.IsEmpty)
      {
        return seed;
      }

      var result = seed;
      // Items are folded in order; with seed 0, an adding func and items 2, 3 and 4, result goes
      // 2, 5, 9.
      foreach (var item in this.GetEnumerator())
      {
        result = func(result, item);
      }

      return result;
    }

    public TReturn cgxcd<TAccumulate, TReturn>(TAccumulate seed, System.Func<TAccumulate, T, TAccumulate> func, System.Func<TAccumulate, TReturn> resultSelector)
    {
      if (resultSelector == null)
      {
        throw new System.ArgumentNullException("resultSelector");
      }

      // resultSelector is checked before folding, and a null func throws inside the fold before
      // resultSelector runs.
      var result = this.fdrhe<TAccumulate>(seed, func);
      return resultSelector(result);
    }

    private T FindLast(System.Func<T, bool> predicate, bool throwIfNotFound)
    {
      if (predicate == null)
      {
        throw new System.ArgumentNullException();
      }

      if (this.IsEmpty)
      {
        return NotFound(throwIfNotFound);
      }

      // The condition is always true; the loop ends by returning a match or by breaking once index
      // 0 has been tested, so i never reaches -1.
      for (int i = this.Count - 1; true; i--)
      {
        var item = this[i];
        if (predicate(item))
        {
          return item;
        }
        else if (i == 0)
        {
          break;
        }
      }

      return NotFound(throwIfNotFound);
    }

    public System.Collections.Generic.Dictionary<TKey, T> vzwfc<TKey>(System.Func<T, TKey> keySelector)
    {
      // Keys come from keySelector, and each item is stored as its own value through the cached
      // identity delegate.
      return this.lgnqg<TKey, T>(keySelector, ArrayView<T>.GetIdentity(), System.Collections.Generic.EqualityComparer<TKey>.Default);
    }

    public System.Collections.Generic.Dictionary<TKey, TElement> wyzkn<TKey, TElement>(System.Func<T, TKey> keySelector, System.Func<T, TElement> elementSelector)
    {
      return this.lgnqg<TKey, TElement>(keySelector, elementSelector, System.Collections.Generic.EqualityComparer<TKey>.Default);
    }

    public System.Collections.Generic.Dictionary<TKey, T> dnary<TKey>(System.Func<T, TKey> keySelector, System.Collections.Generic.IEqualityComparer<TKey> comparer)
    {
      return this.lgnqg<TKey, T>(keySelector, ArrayView<T>.GetIdentity(), comparer);
    }

    public System.Collections.Generic.Dictionary<TKey, TElement> lgnqg<TKey, TElement>(System.Func<T, TKey> keySelector, System.Func<T, TElement> elementSelector, System.Collections.Generic.IEqualityComparer<TKey> comparer)
    {
      if (keySelector == null)
      {
        throw new System.ArgumentNullException();
      }

      if (elementSelector == null)
      {
        throw new System.ArgumentNullException();
      }

      if (comparer == null)
      {
        comparer = System.Collections.Generic.EqualityComparer<TKey>.Default;
      }

      // A non-empty view pre-sizes the dictionary to Count entries; both paths use the resolved
      // comparer.
      var result = this.IsEmpty ? new System.Collections.Generic.Dictionary<TKey, TElement>(comparer) : new System.Collections.Generic.Dictionary<TKey, TElement>(this.Count, comparer);

      if (this.IsEmpty)
      {
        return result;
      }

      foreach (var item in this.GetEnumerator())
      {
        TKey key = keySelector(item);
        TElement element = elementSelector(item);
        // Dictionary.Add throws ArgumentException when two items map to equal keys, so keys must
        // be distinct under comparer.
        result.Add(key, element);
      }

      return result;
    }

    public ArrayView<T> AppendItem(T item)
    {
      // The item is placed in a new one-item array and chained after this view; the existing items
      // are not copied.
      return new ArrayView<T>(new ArrayView<T>[]
        {
          this,
          new T[] { item }
        });
    }

    public ArrayView<T> PrependItem(T item)
    {
      // Same as AppendItem, with the new one-item array placed before this view.
      return new ArrayView<T>(new ArrayView<T>[]
        {
          new T[] { item },
          this
        });
    }

    public ArrayView<T> eabou(ArrayView<T> other)
    {
      // Delegates to Concat, so other follows this.
      return this.Concat(other);
    }

    private static System.Func<T, T> GetIdentity()
    {
      var result = ArrayView<T>.identityCache;
      if (result == null)
      {
        // The first call creates the delegate; later calls return it from identityCache without
        // allocating.
        if (ArrayView<T>.identityDelegate == null)
        {
          ArrayView<T>.identityDelegate = new System.Func<T, T>(ArrayView<T>.Identity);
        }

        result = ArrayView<T>.identityDelegate;
        ArrayView<T>.identityCache = result;
      }

      return result;
    }

    public void zdnvo(System.Action<T> action)
    {
      if (this.IsEmpty)
      {
        return;
      }

      foreach (var item in this.GetEnumerator())
      {
        action(item);
      }
    }

    public int vmxpy(System.Func<T, int> selector)
    {
      if (selector == null)
      {
        throw new System.ArgumentNullException();
      }

      int result = 0;
      for (int i = 0; i < this.Count; i++)
      {
        // checked makes the sum throw OverflowException beyond int range; items mapping to
        // int.MaxValue and 1 throw instead of wrapping to int.MinValue.
        result = checked(result + selector(this[i]));
      }

      return result;
    }

    public long fcxdw(System.Func<T, long> selector)
    {
      if (selector == null)
      {
        throw new System.ArgumentNullException();
      }

      long result = 0;
      for (int i = 0; i < this.Count; i++)
      {
        // Same as the int sum, but accumulating in long, so overflow occurs only beyond long
        // range.
        result = checked(result + selector(this[i]));
      }

      return result;
    }

    private T FindFirst(System.Func<T, bool> predicate, bool throwIfNotFound)
    {
      if (predicate == null)
      {
        throw new System.ArgumentNullException();
      }

      if (this.IsEmpty)
      {
        return NotFound(throwIfNotFound);
      }

      // Items are visited from index 0 upward, and the first accepted item is returned.
      foreach (var item in this.GetEnumerator())
      {
        if (predicate(item))
        {
          return item;
        }
      }

      return NotFound(throwIfNotFound);
    }

    private T FindSingle(System.Func<T, bool> predicate, bool throwIfNotFound)
    {
      if (predicate == null)
      {
        throw new System.ArgumentNullException();
      }

      if (this.IsEmpty)
      {
        return NotFound(throwIfNotFound);
      }

      // result stays default(T) until a match; a second match throws at once without scanning
      // further.
      T result = default(T);
      bool resultFound = false;
      foreach (var item in this.GetEnumerator())
      {
        if (predicate(item))
        {
          if (resultFound)
          {
            throw new System.InvalidOperationException(MoreThanOneMatchMessage);
          }
          else
          {
            resultFound = true;
            result = item;
          }
        }
      }

      // With no match, default(T) is returned unless throwIfNotFound, which throws with
      // NoPredicateMatchMessage; an empty view takes the NotFound path and its message instead.
      if (!resultFound)
      {
        if (throwIfNotFound)
        {
          throw new System.InvalidOperationException(NoPredicateMatchMessage);
        }
      }

      return result;
    }

    private T NotFound(bool throwIfNotFound)
    {
      // Shared ending of the find methods: either throw with NoMatchMessage or return default(T).
      if (throwIfNotFound)
      {
        throw new System.InvalidOperationException(NoMatchMessage);
      }
      else
      {
        return default(T);
      }
    }

    private static T Identity(T item)
    {
      return item;
    }

    private void CheckIndex(int index)
    {
      // Called only on the chained path; valid indexes run from 0 to Count - 1.
      if (index >= this.Count || index < 0)
      {
        throw new System.IndexOutOfRangeException();
      }
    }

    private void Locate(int index, out int chunkIndex, out int innerIndex)
    {
      // Locate works on the absolute position in the concatenated chain, so the view's own skip
      // count is added first.
      var position = this.Offset + index;
      // index equal to Count maps to the last item of the last sub-view, not one past it.
      if (index == this.Count)
      {
        chunkIndex = this.chain.Length - 1;
        innerIndex = this.chain[chunkIndex].Count - 1;
      }
      else
      {
        int num = 0;
        chunkIndex = -1;
        int length;
        // Adds sub-view lengths until the running total passes position. For sub-views of 3, 4 and
        // 5 items, Offset 2 and index 3, position is 5; the total is 3 after sub-view 0 and 7
        // after sub-view 1, so chunkIndex is 1.
        do
        {
          chunkIndex++;
          length = this.chain[chunkIndex].Count;
          num += length;
        }
        while ((position >= num));

        // The found sub-view starts at the running total minus its length, 7 - 4 = 3 in that
        // example, so innerIndex is 5 - 3 = 2.
        int num2 = length;
        int num3 = num - num2;
        innerIndex = position - num3;
      }
    }

    private T GetChainedItem(int index)
    {
      this.CheckIndex(index);
      int num, chunkIndex;
      this.Locate(index, out chunkIndex, out num);
      return this.chain[chunkIndex][num];
    }

    private void SetChainedItem(int index, T value)
    {
      this.CheckIndex(index);
      int num, chunkIndex;
      this.Locate(index, out chunkIndex, out num);
      this.chain[chunkIndex][num] = value;
    }

    private bool TryGetContiguousBuffer(out T[] values, out int? valuesOffset)
    {
      // A single-array view already has its buffer and offset.
      if (this.IsContiguous)
      {
        values = this.Array;
        valuesOffset = this.Offset;
        return true;
      }

      values = null;
      valuesOffset = default(int?);

      int startChunkIndex;
      int startChunkOffset;
      // Locates the first and last covered items so that only the pieces the view spans are
      // checked.
      Locate(0, out startChunkIndex, out startChunkOffset);
      int endChunkIndex;
      int endChunkOffset;
      Locate(itemCount - 1, out endChunkIndex, out endChunkOffset);

      // outsideBufferOffset holds the array offset where the next piece must start for the items
      // to be adjacent.
      int? outsideBufferOffset = valuesOffset = startChunkOffset;
      T[] outsideBuffer = null;
      for (var svInnerIndex = startChunkIndex; svInnerIndex <= endChunkIndex; svInnerIndex++)
      {
        var sav = chain[svInnerIndex];

        if (svInnerIndex == startChunkIndex)
        {
          // The first piece is trimmed to start at the view's first item.
          sav = sav.Slice(startChunkOffset);
        }

        if (svInnerIndex == endChunkIndex)
        {
          // The last piece is trimmed to end at the view's last item; when it is also the first
          // piece it was already cut at startChunkOffset, so its length is measured from there.
          sav = startChunkIndex == endChunkIndex ? sav.Slice(0, endChunkOffset - startChunkOffset + 1) : sav.Slice(0, endChunkOffset + 1);
        }

        // Empty pieces add no items and do not break adjacency.
        if (sav.IsEmpty)
        {
          continue;
        }

        T[] cvValues;
        int? cwNewOffset;
        // Each piece must itself resolve to one array; nested chains are checked by this same
        // method.
        if (sav.TryGetContiguousBuffer(out cvValues, out cwNewOffset))
        {
          // Every piece must come from the same array instance.
          if (outsideBuffer != null && object.ReferenceEquals(outsideBuffer, cvValues) == false)
          {
            values = null;
            valuesOffset = default(int?);
            return false;
          }

          if (svInnerIndex != startChunkIndex)
          {
            // A later piece must start exactly where the previous one ended; a gap or an overlap
            // fails.
            if (cwNewOffset.Value != outsideBufferOffset.Value)
            {
              values = null;
              valuesOffset = default(int?);
              return false;
            }
          }
          else
          {
            // The first piece's array offset becomes the offset reported for the whole view.
            outsideBufferOffset = valuesOffset = cwNewOffset;
          }

          outsideBuffer = cvValues;
          values = cvValues;
          // For example, pieces at array offsets 1 with 3 items and 4 with 4 items pass and give
          // offset 1; a second piece starting at offset 5 would fail.
          outsideBufferOffset += sav.Count;
        }
        else
        {
          values = null;
          valuesOffset = default(int?);
          return false;
        }
      }

      // Reached only when no piece failed a check, so values and valuesOffset describe the whole
      // view.
      return true;
    }

    /// <summary>
    /// Value-type enumerator that walks indexes 0 to Count - 1 of its copy of the view, reading
    /// each item through the view's indexer.
    /// </summary>
    public struct Enumerator : System.Collections.Generic.IEnumerator<T>, System.IDisposable, System.Collections.IEnumerator
    {
      /// <summary>
      /// The provider
      /// </summary>
      private ArrayView<T> view;
      /// <summary>
      /// The index
      /// </summary>
      private int position;

      /// <summary>
      /// Initializes a new instance of the <see cref="T:ArrayView`1.Enumerator"/> struct.
      /// </summary>
      /// <param name="arrayView">The arrayView.</param>
      public Enumerator(ArrayView<T> arrayView)
      {
        this.view = arrayView;
        // Starts before the first item, so Current is not valid until MoveNext returns true.
        this.position = -1;
      }

      /// <summary>
      /// Disposes the instance.
      /// </summary>
      public void Dispose()
      {
        // Dispose moves the position back before the first item.
        this.position = -1;
      }

      /// <summary>
      /// Moves again to the next item.
      /// </summary>
      /// <returns><c>true</c> if the the provider has an item at the next position, otherwise, <c>false</c></returns>
      public bool MoveNext()
      {
        // Increments first and then compares, so an empty view returns false on the first call.
        return (this.position = this.position + 1) < this.view.Count;
      }

      /// <summary>
      /// Resets this instance.
      /// </summary>
      public void Reset()
      {
        // Reset is not supported; a new enumerator has to be created instead.
        throw new System.NotSupportedException();
      }

      /// <summary>
      /// Retrieves the item at the current position. 
      /// </summary>
      /// <value>The current.</value>
      public T Current
      {
        get
        {
          // Every read goes through the indexer, so chained views run Locate again on each access.
          return this.view[this.position];
        }
      }

      object System.Collections.IEnumerator.Current
      {
        get
        {
          return this.Current;
        }
      }
    }

    /// <summary>
    /// Hand-written iterator that yields the sub-views of a chained view, each trimmed to the items
    /// the view covers; one object serves as both the sequence and its enumerator.
    /// </summary>
    private sealed class ChainEnumerator : System.Collections.Generic.IEnumerable<ArrayView<T>>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<ArrayView<T>>, System.Collections.IEnumerator, System.IDisposable
    {
      private ArrayView<T> current;
      /// <summary>
      /// -2 means the sequence has not been enumerated yet, 0 means before the first MoveNext, 1
      /// means a piece was just yielded, and -1 means running or finished.
      /// </summary>
      private int state;
      private readonly int initialThreadId;
      public ArrayView<T> source;
      public ArrayView<T> sourceArgument;
      public int startChunk;
      public int startOffset;
      public int remaining;
      public int chunkIndex;
      public ArrayView<T> chunk;

      System.Collections.Generic.IEnumerator<ArrayView<T>> System.Collections.Generic.IEnumerable<ArrayView<T>>.GetEnumerator()
      {
        ChainEnumerator arrayChainEnumerator;
        // The first enumeration on the creating thread reuses this object; any other call gets a
        // fresh instance, so repeated enumerations of Segments do not share progress.
        if (this.state == -2 && this.initialThreadId == System.Threading.Thread.CurrentThread.ManagedThreadId)
        {
          this.state = 0;
          arrayChainEnumerator = this;
        }
        else
        {
          arrayChainEnumerator = new ChainEnumerator(0)
          {
            source = this.source
          };
        }
        // The view to walk is copied from sourceArgument whenever an enumerator is handed out.
        arrayChainEnumerator.source = this.sourceArgument;
        return arrayChainEnumerator;
      }

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
        return ((System.Collections.Generic.IEnumerable<ArrayView<T>>)this).GetEnumerator();
      }

      bool System.Collections.IEnumerator.MoveNext()
      {
        switch (this.state)
        {
          case 0:
            this.state = -1;
            // Empty and single-array views yield no pieces.
            if (this.source.IsEmpty || this.source.IsContiguous)
            {
              return false;
            }

            // Starts at the sub-view holding item 0, with remaining set to the view's item count.
            this.source.Locate(0, out this.startChunk, out this.startOffset);
            this.remaining = this.source.Count;
            this.chunkIndex = this.startChunk;
            break;
          case 1:
            this.state = -1;
            // Resuming after a yielded piece: its items are subtracted and the next sub-view is
            // taken.
            this.remaining -= this.chunk.Count;
            this.chunkIndex++;
            break;
          default:
            return false;
        }

        // Stops once the view's items are used up, even when sub-views remain.
        while (this.chunkIndex < this.source.chain.Length)
        {
          if (this.remaining <= 0)
          {
            break;
          }

          this.chunk = this.source.chain[this.chunkIndex];
          if (this.chunkIndex == this.startChunk)
          {
            // The first piece starts at startOffset and is capped at remaining. For sub-views of
            // 3, 4 and 5 items, Offset 2 and Count 6, the pieces hold 1, 4 and 1 items.
            var num = System.Math.Min(this.chunk.Count - this.startOffset, this.remaining);
            this.chunk = this.chunk.Slice(this.startOffset, num);
          }
          else if (this.chunk.Count > this.remaining)
          {
            // Later pieces are cut to remaining when they hold more items than the view still
            // needs.
            this.chunk = this.chunk.Slice(0, this.remaining);
          }

          this.current = this.chunk;
          this.state = 1;

          return true;
        }

        return false;
      }

      ArrayView<T> System.Collections.Generic.IEnumerator<ArrayView<T>>.Current
      {
        get { return this.current; }
      }

      void System.Collections.IEnumerator.Reset()
      {
        throw new System.NotSupportedException();
      }

      void System.IDisposable.Dispose()
      {
      }

      object System.Collections.IEnumerator.Current
      {
        get
        {
          return this.current;
        }
      }

      /// <summary>
      /// Records the creating thread so that GetEnumerator can decide whether this instance may be
      /// reused.
      /// </summary>
      public ChainEnumerator(int state)
      {
        this.state = state;
        this.initialThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
      }
    }
  }
}
