// Stand-in for the namespaces src imports but uses nothing from: UnityEngine.Rendering,
// UnityEngine.Animations and Personas. A namespace needs one type for `using` to compile.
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

namespace Personas
{
    internal static class NamespacePlaceholder
    {
    }
}
