// Stand-in for the namespaces UnityEngine.Advertisements and UnityEngine.Assertions.Must (engine stand-in): the game
// imports them but uses no type from them. A namespace reaches other assemblies only through a type declared in it,
// hence one internal placeholder type in each.
namespace UnityEngine.Advertisements
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Assertions.Must
{
    internal static class NamespacePlaceholder
    {
    }
}
