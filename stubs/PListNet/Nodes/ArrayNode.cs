// Stand-in for PListNet's ArrayNode (PListNet.Nodes), written from the callers.
using System.Collections;
using System.Collections.Generic;

namespace PListNet.Nodes;

/// <summary>
/// A property-list array: an ordered list of values.
/// </summary>
public class ArrayNode : PNode, IList<PNode>
{
    private readonly List<PNode> _items = new();

    public PNode this[int index]
    {
        get => _items[index];
        set => _items[index] = value;
    }

    public int Count => _items.Count;

    public bool IsReadOnly => false;

    public void Add(PNode item)
    {
        _items.Add(item);
    }

    public void Insert(int index, PNode item)
    {
        _items.Insert(index, item);
    }

    public bool Remove(PNode item)
    {
        return _items.Remove(item);
    }

    public void RemoveAt(int index)
    {
        _items.RemoveAt(index);
    }

    public void Clear()
    {
        _items.Clear();
    }

    public bool Contains(PNode item)
    {
        return _items.Contains(item);
    }

    public int IndexOf(PNode item)
    {
        return _items.IndexOf(item);
    }

    public void CopyTo(PNode[] array, int arrayIndex)
    {
        _items.CopyTo(array, arrayIndex);
    }

    public IEnumerator<PNode> GetEnumerator()
    {
        return _items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
