// The 001 part's hidden-string and runtime helpers: the same placeholder rule as
// StringDecryptor, and the same runtime hook.
internal static class StringTable
{
    internal static string Get(int id)
    {
        return StringDecryptor.Get(id);
    }

    internal static bool Check(int id)
    {
        return eCWcf2YQx4W78qU84W.etHPOCsowaidXHdSp8.eWx3g6sB7(id);
    }
}

internal static class Bootstrapper
{
    internal static void Initialize()
    {
        global::RuntimeSupport.RuntimeHooks.Initialize();
    }
}
