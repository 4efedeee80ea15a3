// Stand-in for the MvvmCross.Forms package: a namespace that the app only names in a using line.
// The type below exists only so that the namespace exists for other assemblies.
namespace MvvmCross.Forms.Core
{
    internal static class NamespaceMarker
    {
    }
}
