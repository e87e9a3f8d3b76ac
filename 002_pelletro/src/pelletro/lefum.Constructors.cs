namespace pelletro
{
  internal partial struct lefum<T>
  {
    /// <summary>
    /// A view of the whole array.
    /// </summary>
    public lefum(T[] array)
      : this(array, 0, array == null ? 0 : array.Length)
    {
    }

    /// <summary>
    /// A view of all the items of the sub-views, one after another, without copying them.
    /// </summary>
    public lefum(lefum<T>[] subViews)
      : this(0, null, subViews)
    {
    }
  }
}
