/*
 * Value types that describe a computed tile layout, as built by TilePanelCalculator: each row has
 * its height, its top offset and a list of cells. Copying a row copies the List reference, so
 * copies share one cell list.
 */
namespace FenteNo.DAM.Gallery.DataModels;

using System.Collections.Generic;

public struct TiledSizesRow
{
    public TiledSizesRow(double height, List<TileItem> sizes, double verticalOffset)
    {
        Height = height;
        ItemsSizes = sizes;
        VerticalOffset = verticalOffset;
    }

    public double Height { get; set; }

    public double VerticalOffset { get; set; }

    public List<TileItem> ItemsSizes { get; set; }
}

/// <summary>
/// Index is the cell's position within its row, starting at 0; HorizontalOffset is measured from
/// the row's left edge.
/// </summary>
public struct TileItem
{
    public TileItem(int index, double horizontalOffset, double width)
    {
        Index = index;
        HorizontalOffset = horizontalOffset;
        Width = width;
    }

    public int Index { get; set; }

    public double HorizontalOffset { get; set; }

    public double Width { get; set; }
}
