namespace pelletro
{
  /// <summary>
  /// Helpers for lefum views.
  /// </summary>
  internal static class ztwml
  {
    public static lefum<T> egpzu<T>(T[] array)
    {
      return new lefum<T>(array);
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
