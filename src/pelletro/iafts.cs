namespace pelletro
{
    /// <summary>
    /// Hidden-string lookup: like the other helpers it returns the placeholder for the id.
    /// </summary>
    internal static class iafts
    {
        internal static string dgnjx(int id)
        {
            return StringDecryptor.Get(id);
        }
    }
}
