using System.Collections.Generic;
using System.Windows;

namespace FenteNo.DAM.Gallery.VirtualCanvas;

/// <summary>
/// Items indexed by their bounds, so that those inside an area are found without looking at
/// all of them: each quarter of the tree splits into four once it holds too many items, and an
/// item that spans quarters stays at the level that holds it whole.
/// </summary>
public class QuadTree<T>
{
    private const int MaxItemsPerNode = 16;
    private const int MaxDepth = 12;
    private Node _root;
    private Rect _bounds;

    /// <summary>
    /// The area the tree covers; setting it empties the tree.
    /// </summary>
    public Rect Bounds
    {
        get => _bounds;
        set
        {
            _bounds = value;
            _root = null;
        }
    }

    public void Insert(T item, Rect bounds)
    {
        _root ??= new Node(_bounds, 0);
        _root.Insert(item, bounds);
    }

    /// <summary>
    /// The items whose bounds meet the area.
    /// </summary>
    public IEnumerable<T> GetNodesInside(Rect bounds)
    {
        var found = new List<T>();
        _root?.Collect(bounds, found);
        return found;
    }

    private sealed class Node
    {
        private readonly Rect _bounds;
        private readonly int _depth;
        private readonly List<(T Item, Rect Bounds)> _items = new();
        private Node[] _quarters;

        public Node(Rect bounds, int depth)
        {
            _bounds = bounds;
            _depth = depth;
        }

        public void Insert(T item, Rect bounds)
        {
            if (_quarters != null)
            {
                Node quarter = FindQuarter(bounds);
                if (quarter != null)
                {
                    quarter.Insert(item, bounds);
                    return;
                }
            }

            _items.Add((item, bounds));
            if (_quarters == null && _items.Count > MaxItemsPerNode && _depth < MaxDepth)
            {
                Split();
            }
        }

        public void Collect(Rect area, List<T> found)
        {
            foreach ((T item, Rect bounds) in _items)
            {
                if (bounds.IntersectsWith(area))
                {
                    found.Add(item);
                }
            }

            if (_quarters == null)
            {
                return;
            }

            foreach (Node quarter in _quarters)
            {
                if (quarter._bounds.IntersectsWith(area))
                {
                    quarter.Collect(area, found);
                }
            }
        }

        private void Split()
        {
            double halfWidth = _bounds.Width / 2;
            double halfHeight = _bounds.Height / 2;
            _quarters = new[]
            {
                new Node(new Rect(_bounds.X, _bounds.Y, halfWidth, halfHeight), _depth + 1),
                new Node(new Rect(_bounds.X + halfWidth, _bounds.Y, halfWidth, halfHeight), _depth + 1),
                new Node(new Rect(_bounds.X, _bounds.Y + halfHeight, halfWidth, halfHeight), _depth + 1),
                new Node(new Rect(_bounds.X + halfWidth, _bounds.Y + halfHeight, halfWidth, halfHeight), _depth + 1),
            };

            List<(T Item, Rect Bounds)> items = new(_items);
            _items.Clear();
            foreach ((T item, Rect bounds) in items)
            {
                Insert(item, bounds);
            }
        }

        private Node FindQuarter(Rect bounds)
        {
            foreach (Node quarter in _quarters)
            {
                if (quarter._bounds.Contains(bounds))
                {
                    return quarter;
                }
            }

            return null;
        }
    }
}
