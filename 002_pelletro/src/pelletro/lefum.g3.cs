namespace pelletro
{
  /// <summary>
  /// The lefum.cs members that file calls and does not have (G6 owns lefum.cs); here so that
  /// the G3 files, which use lefum, build. Unify with G6's at merge.
  /// </summary>
  internal partial struct lefum<T>
  {
    /// <summary>
    /// A view over the whole array.
    /// </summary>
    public lefum(T[] array)
      : this(array, 0, array.Length)
    {
    }

    /// <summary>
    /// A chained view over the given views, in order.
    /// </summary>
    public lefum(lefum<T>[] subViews)
      : this(0, null, subViews)
    {
    }
  }

  /// <summary>
  /// Lets foreach run over the enumerator that lefum.wours() returns.
  /// </summary>
  internal static class lefumEnumeration
  {
    public static lefum<T>.rghor GetEnumerator<T>(this lefum<T>.rghor enumerator)
    {
      return enumerator;
    }
  }
}
