namespace pelletro
{
    /// <summary>
    /// A view of items held in one or more arrays (ArrayView).
    /// </summary>
    internal interface IArrayView<T>
    {
    }
}
