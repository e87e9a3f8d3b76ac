// Types that 2467.2642.7697.cs names in its declarations and calls no members of. Their owners
// (G6: frhro, cmpye, dpnks, flkks, lefum; G8: xzpcq, zcpky; G3: tukgr, vxoin) write the full
// types; these empty ones stand in until then.
namespace pelletro
{
    internal interface juuex
    {
    }

    internal interface jhraq
    {
    }

    internal interface tukgr
    {
    }

    internal interface vxoin
    {
    }

    internal class frhro
    {
    }

    internal class zocwh
    {
    }

    internal class tkavs
    {
    }

    internal class ttysr
    {
    }

    internal abstract class KeyMaterialDeriver
    {
    }

    internal enum xzpcq
    {
    }

    [System.Flags]
    internal enum zcpky
    {
    }

    internal struct cmpye
    {
    }

    internal class flkks<T>
    {
    }

    internal class dpnks<T> : frhro
    {
    }
}
