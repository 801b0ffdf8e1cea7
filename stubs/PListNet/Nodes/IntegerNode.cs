// Stand-in for PListNet's IntegerNode (PListNet.Nodes), written from the callers.
namespace PListNet.Nodes;

/// <summary>
/// A property-list value holding an integer.
/// </summary>
public class IntegerNode : PNode<long>
{
    public IntegerNode()
    {
    }

    public IntegerNode(long value)
        : base(value)
    {
    }
}
