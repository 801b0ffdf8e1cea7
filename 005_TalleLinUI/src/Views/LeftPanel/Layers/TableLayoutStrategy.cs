using System;
using System.Windows;

namespace TalleLin.UI.Views.LeftPanel.Layers;

/// <summary>
/// Lays ArrangePanel's children out in one column, top to bottom in Order sequence. The last row
/// is the base element (the bottom layer), which nothing may be dragged onto or past.
/// </summary>
public class TableLayoutStrategy
{
    private double[] _tops = Array.Empty<double>();
    private double[] _heights = Array.Empty<double>();
    private double _width;

    public Size ResultSize { get; private set; }

    /// <summary>
    /// The column takes the available width when it is finite, else the widest child.
    /// </summary>
    public void Calculate(Size availableSize, Size[] measures)
    {
        _tops = new double[measures.Length];
        _heights = new double[measures.Length];
        double width = 0.0;
        double top = 0.0;
        for (int i = 0; i < measures.Length; i++)
        {
            _tops[i] = top;
            _heights[i] = measures[i].Height;
            top += measures[i].Height;
            width = Math.Max(width, measures[i].Width);
        }
        _width = double.IsInfinity(availableSize.Width) ? width : Math.Max(width, availableSize.Width);
        ResultSize = new Size(_width, top);
    }

    /// <summary>
    /// The row under the point; points above the first row or below the last fall to them.
    /// </summary>
    public int GetIndex(Point position)
    {
        if (_tops.Length == 0)
        {
            return 0;
        }
        for (int i = 0; i < _tops.Length; i++)
        {
            if (position.Y < _tops[i] + _heights[i])
            {
                return i;
            }
        }
        return _tops.Length - 1;
    }

    public Rect GetPosition(int index)
    {
        if (_tops.Length == 0)
        {
            return new Rect(0.0, 0.0, _width, 0.0);
        }
        index = Math.Clamp(index, 0, _tops.Length - 1);
        return new Rect(0.0, _tops[index], _width, _heights[index]);
    }

    public bool IsBaseElement(Point position)
    {
        return _tops.Length > 0 && GetIndex(position) == _tops.Length - 1;
    }
}
