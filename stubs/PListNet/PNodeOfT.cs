// Stand-in for PListNet's PNode<T>, written from the callers.
namespace PListNet;

/// <summary>
/// A property-list value that holds one plain value.
/// </summary>
public abstract class PNode<T> : PNode
{
    protected PNode()
    {
    }

    protected PNode(T value)
    {
        Value = value;
    }

    public T Value { get; set; }

    public override string ToString()
    {
        return Value?.ToString() ?? string.Empty;
    }
}
