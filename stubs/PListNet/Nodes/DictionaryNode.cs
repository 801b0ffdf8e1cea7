// Stand-in for PListNet's DictionaryNode (PListNet.Nodes), written from the callers.
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace PListNet.Nodes;

/// <summary>
/// A property-list dictionary: string keys to values, kept in the order they were added, so a
/// loaded file is saved back in its own order.
/// </summary>
public class DictionaryNode : PNode, IDictionary<string, PNode>
{
    private readonly OrderedDictionary<string, PNode> _items = new();

    public PNode this[string key]
    {
        get => _items[key];
        set => _items[key] = value;
    }

    public ICollection<string> Keys => _items.Keys;

    public ICollection<PNode> Values => _items.Values;

    public int Count => _items.Count;

    public bool IsReadOnly => false;

    public void Add(string key, PNode value)
    {
        _items.Add(key, value);
    }

    public bool ContainsKey(string key)
    {
        return _items.ContainsKey(key);
    }

    public bool Remove(string key)
    {
        return _items.Remove(key);
    }

    public bool TryGetValue(string key, [MaybeNullWhen(false)] out PNode value)
    {
        return _items.TryGetValue(key, out value);
    }

    public void Clear()
    {
        _items.Clear();
    }

    public IEnumerator<KeyValuePair<string, PNode>> GetEnumerator()
    {
        return _items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    void ICollection<KeyValuePair<string, PNode>>.Add(KeyValuePair<string, PNode> item)
    {
        ((ICollection<KeyValuePair<string, PNode>>)_items).Add(item);
    }

    bool ICollection<KeyValuePair<string, PNode>>.Contains(KeyValuePair<string, PNode> item)
    {
        return ((ICollection<KeyValuePair<string, PNode>>)_items).Contains(item);
    }

    void ICollection<KeyValuePair<string, PNode>>.CopyTo(KeyValuePair<string, PNode>[] array, int arrayIndex)
    {
        ((ICollection<KeyValuePair<string, PNode>>)_items).CopyTo(array, arrayIndex);
    }

    bool ICollection<KeyValuePair<string, PNode>>.Remove(KeyValuePair<string, PNode> item)
    {
        return ((ICollection<KeyValuePair<string, PNode>>)_items).Remove(item);
    }
}
