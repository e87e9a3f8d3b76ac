namespace pelletro
{
    using System.Reflection;

    /// <summary>
    /// The product a licence-key check (vfbll.smpco) runs for: its name, build and licensing mode,
    /// and the assembly whose file may carry a key.
    /// </summary>
    internal sealed class ujfwd
    {
        internal readonly rdktw kind;
        internal readonly string ywsjt;
        internal readonly int qjnmt;
        internal readonly string version;
        internal readonly string title;
        internal readonly lxopl rrprx;

        internal ujfwd(rdktw kind, string product, int build, string version, string title, lxopl mode)
        {
            this.kind = kind;
            this.ywsjt = product;
            this.qjnmt = build;
            this.version = version;
            this.title = title;
            this.rrprx = mode;
        }

        internal Assembly jhokf
        {
            get { return typeof(ujfwd).Assembly; }
        }
    }

    /// <summary>
    /// The kind of product a context describes.
    /// </summary>
    internal enum rdktw
    {
        oyavv = 1,
    }

    /// <summary>
    /// Licensing mode: zero needs no key; idyex takes keys only from the stored list, never from
    /// the library file.
    /// </summary>
    internal enum lxopl
    {
        None = 0,
        bjzgc = 1,
        idyex = 2,
    }

    /// <summary>
    /// Result of a licence-key check.
    /// </summary>
    internal enum zpsfg
    {
        qiihs = 0,
        rmnxw = 1,
    }
}
