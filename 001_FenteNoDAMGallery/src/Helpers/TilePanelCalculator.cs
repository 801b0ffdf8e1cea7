/*
 * Computes tile geometry in pixels: how many items fit on a screen, a grid of equal square cells
 * in rows, and a single strip of fixed-size cells. Each layout is returned as TiledSizesRow values
 * that carry offsets and widths.
 */
namespace FenteNo.DAM.Gallery.Helpers;

using System;
using System.Collections.Generic;
using FenteNo.DAM.Gallery.DataModels;

internal class TilePanelCalculator
{
    private const double HorizontalSpacing = 2;
    private const double VerticalSpacing = 2;

    private const double ContainerInsideContentHeight = 50;
    private const double CellStripeSize = 64;

    private const double HorizontalStripeSpacing = 4;

    private readonly (double Left, double Right) _rowMargin = (2, 5);

    /// <summary>
    /// Truncates the result: an available size of 500 with an image size of 98 gives 500 / 100 = 5.
    /// </summary>
    public static int GetCountRowsInScreen(double availableSize, double imageSize) =>
        (int)(availableSize / (imageSize + HorizontalSpacing));

    public List<TiledSizesRow> GetLayout(double totalWidth, int cellsCount, int itemsInRowCount)
    {
        var result = new List<TiledSizesRow>();
        var width = totalWidth - _rowMargin.Left - _rowMargin.Right;
        // With no cells or no usable width, a single row of infinite height is returned, holding
        // one cell that spans totalWidth.
        if (cellsCount == 0 || width <= 0)
        {
            result.Add(new TiledSizesRow(
                double.PositiveInfinity,
                new List<TileItem> { new(0, 0, totalWidth) },
                0));
            return result;
        }

        var processed = 0;
        double top = 0;
        // One more row than needed for full rows; the processed check inside the loop stops early.
        // For example, 8 cells at 4 per row allow 3 rows, and the third is skipped.
        var validRows = (cellsCount / itemsInRowCount) + 1;

        // Example: totalWidth 407 minus margins 2 and 5 leaves 400; with 4 per row this rounds to
        // 100, minus 2 gives cells of 98, rows 148 high and row tops at 0, 150, 300.
        var size = (int)Math.Round(width / itemsInRowCount, 0) - HorizontalSpacing;

        for (var i = 0; i < validRows; ++i)
        {
            if (processed >= cellsCount)
            {
                break;
            }

            double left = 0;
            var rowCells = new List<TileItem>();
            for (var j = 0; j < itemsInRowCount; ++j)
            {
                rowCells.Add(new TileItem(j, left, size));
                left += size + HorizontalSpacing;
                ++processed;

                // Ends the last row early, so it holds only the cells that are left.
                if (processed >= cellsCount)
                {
                    break;
                }
            }

            result.Add(new TiledSizesRow(
                size + ContainerInsideContentHeight,
                rowCells,
                top));
            top += size + ContainerInsideContentHeight + VerticalSpacing;
        }

        return result;
    }

    /// <summary>
    /// Builds one strip of 64-pixel cells placed at 0, 68, 136 and so on; because cellCount is a
    /// double, 2.5 gives three cells.
    /// </summary>
    public TiledSizesRow GetLayout(double cellCount)
    {
        var rowCells = new List<TileItem>();
        double left = 0;
        for (var j = 0; j < cellCount; ++j)
        {
            rowCells.Add(new TileItem(j, left, CellStripeSize));
            left += CellStripeSize + HorizontalStripeSpacing;
        }

        return new TiledSizesRow(
            CellStripeSize,
            rowCells,
            0);
    }
}
