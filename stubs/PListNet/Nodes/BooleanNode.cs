// Stand-in for PListNet's BooleanNode (PListNet.Nodes), written from the callers.
namespace PListNet.Nodes;

/// <summary>
/// A property-list value holding true or false.
/// </summary>
public class BooleanNode : PNode<bool>
{
    public BooleanNode()
    {
    }

    public BooleanNode(bool value)
        : base(value)
    {
    }
}
