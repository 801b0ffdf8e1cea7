// Stand-in for PListNet's StringNode (PListNet.Nodes), written from the callers.
namespace PListNet.Nodes;

/// <summary>
/// A property-list value holding a string.
/// </summary>
public class StringNode : PNode<string>
{
    public StringNode()
    {
    }

    public StringNode(string value)
        : base(value)
    {
    }
}
