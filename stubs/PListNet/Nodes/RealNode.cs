// Stand-in for PListNet's RealNode (PListNet.Nodes), written from the callers.
namespace PListNet.Nodes;

/// <summary>
/// A property-list value holding a floating-point number.
/// </summary>
public class RealNode : PNode<double>
{
    public RealNode()
    {
    }

    public RealNode(double value)
        : base(value)
    {
    }
}
