namespace pelletro
{
    /// <summary>
    /// A view of items held in one or more arrays (lefum).
    /// </summary>
    internal interface xswbq<T>
    {
    }
}
