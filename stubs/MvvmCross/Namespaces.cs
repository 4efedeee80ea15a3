// Stand-in for the MvvmCross package: namespaces that the app only names in using lines.
// Each type below exists only so that its namespace exists for other assemblies.
namespace MvvmCross.Presenters.Hints
{
    internal static class NamespaceMarker
    {
    }
}

namespace MvvmCross.Binding.ExtensionMethods
{
    internal static class NamespaceMarker
    {
    }
}
