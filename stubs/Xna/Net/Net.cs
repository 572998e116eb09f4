// Stand-in for the XNA Framework 3.1, written for this game: the game imports this namespace and
// takes nothing from it; this one type lets the `using` lines stand.
namespace Microsoft.Xna.Framework.Net
{
    internal static class NetNamespace { }
}
