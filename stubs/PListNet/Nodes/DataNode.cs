// Stand-in for PListNet's DataNode (PListNet.Nodes), written from the callers.
namespace PListNet.Nodes;

/// <summary>
/// A property-list value holding raw bytes (base64 in XML).
/// </summary>
public class DataNode : PNode<byte[]>
{
    public DataNode()
    {
    }

    public DataNode(byte[] value)
        : base(value)
    {
    }
}
