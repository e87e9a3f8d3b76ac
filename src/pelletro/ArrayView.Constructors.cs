namespace pelletro
{
  internal partial struct ArrayView<T>
  {
    /// <summary>
    /// A view of the whole array.
    /// </summary>
    public ArrayView(T[] array)
      : this(array, 0, array == null ? 0 : array.Length)
    {
    }

    /// <summary>
    /// A view of all the items of the sub-views, one after another, without copying them.
    /// </summary>
    public ArrayView(ArrayView<T>[] subViews)
      : this(0, null, subViews)
    {
    }
  }
}
