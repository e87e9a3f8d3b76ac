// Types that SharedDeclarations.cs names in its declarations and calls no members of.
namespace pelletro
{
    internal interface juuex
    {
    }

    internal interface jhraq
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
}
