// Stand-in for the Microsoft.Xaml.Behaviors.Media namespace, written from the callers.
namespace Microsoft.Xaml.Behaviors.Media;

/// <summary>
/// Holds no behaviour: a caller's using line names this namespace but uses none of its types,
/// and a namespace only exists while it has a type.
/// </summary>
internal static class NamespaceAnchor
{
}
