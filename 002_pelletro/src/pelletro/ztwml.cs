namespace pelletro
{
  /// <summary>
  /// Makes array views (lefum): popcj over a range, hhhwv from an offset to the end, bsisr and
  /// egpzu over a whole array, matqu over a copy of a range.
  /// </summary>
  internal static class ztwml
  {
    public static lefum<T> popcj<T>(T[] array, int offset, int count)
    {
      return new lefum<T>(array, offset, count);
    }

    public static lefum<T> hhhwv<T>(T[] array, int offset)
    {
      return new lefum<T>(array, offset, array.Length - offset);
    }

    public static lefum<T> bsisr<T>(T[] array)
    {
      return new lefum<T>(array);
    }

    public static lefum<T> egpzu<T>(T[] array)
    {
      return new lefum<T>(array);
    }

    public static lefum<T> matqu<T>(T[] array, int offset, int count)
    {
      T[] copy = new T[count];
      System.Array.Copy(array, offset, copy, 0, count);
      return new lefum<T>(copy, 0, count);
    }

    /// <summary>
    /// Lets foreach run over a view's struct enumerator (lefum.wours) without boxing it.
    /// </summary>
    public static lefum<T>.rghor GetEnumerator<T>(this lefum<T>.rghor enumerator)
    {
      return enumerator;
    }
  }
}
