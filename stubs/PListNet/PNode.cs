// Stand-in for PListNet's PNode, written from the callers.
namespace PListNet;

/// <summary>
/// Any value of a property list.
/// </summary>
public abstract class PNode
{
}
