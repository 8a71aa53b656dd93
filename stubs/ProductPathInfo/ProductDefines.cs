// Stand-in for the product definitions namespace that MainForm imports; nothing in it is used.
namespace ProductDefines
{
    internal static class Anchor
    {
    }
}
