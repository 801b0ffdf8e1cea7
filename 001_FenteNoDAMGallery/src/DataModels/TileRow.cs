/*
 * Mutable value type holding one tile row's height and item count.
 */
namespace FenteNo.DAM.Gallery.DataModels;

internal struct TileRow
{
    public TileRow(double height, int itemsNumber)
    {
        Height = height;
        ItemsNumber = itemsNumber;
    }

    public double Height { get; set; }

    public int ItemsNumber { get; set; }
}
