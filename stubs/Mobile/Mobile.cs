// Stand-in for the Assets.Scripts.Mobile namespace (only `using`-ed by src; nothing from it is used).
namespace Assets.Scripts.Mobile
{
    // A namespace needs a type to exist in another assembly.
    internal static class NamespaceAnchor
    {
    }
}
