// Stand-in for the namespaces src imports but uses nothing from: UnityEngine.Rendering and
// UnityEngine.Animations. A namespace needs one type for `using` to compile.
namespace UnityEngine.Rendering
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Animations
{
    internal static class NamespacePlaceholder
    {
    }
}
