// Stand-in for the UnityEngine.Networking namespace (no Unity here): src only imports it; this type just makes it exist.
namespace UnityEngine.Networking
{
    internal static class NamespaceAnchor
    {
    }
}
