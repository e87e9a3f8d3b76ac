namespace pelletro
{
  /// <summary>
  /// Makes array views (ArrayView): FromRange over a range, FromOffset from an offset to the end, FromArray and
  /// OverWholeArray over a whole array, CopyOfRange over a copy of a range.
  /// </summary>
  internal static class ArrayViewFactory
  {
    public static ArrayView<T> FromRange<T>(T[] array, int offset, int count)
    {
      return new ArrayView<T>(array, offset, count);
    }

    public static ArrayView<T> FromOffset<T>(T[] array, int offset)
    {
      return new ArrayView<T>(array, offset, array.Length - offset);
    }

    public static ArrayView<T> FromArray<T>(T[] array)
    {
      return new ArrayView<T>(array);
    }

    public static ArrayView<T> OverWholeArray<T>(T[] array)
    {
      return new ArrayView<T>(array);
    }

    public static ArrayView<T> CopyOfRange<T>(T[] array, int offset, int count)
    {
      T[] copy = new T[count];
      System.Array.Copy(array, offset, copy, 0, count);
      return new ArrayView<T>(copy, 0, count);
    }

    /// <summary>
    /// Lets foreach run over a view's struct enumerator (ArrayView.GetEnumerator) without boxing it.
    /// </summary>
    public static ArrayView<T>.Enumerator GetEnumerator<T>(this ArrayView<T>.Enumerator enumerator)
    {
      return enumerator;
    }
  }
}
