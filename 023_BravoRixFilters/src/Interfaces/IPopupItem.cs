namespace BravoRix.Filters.Interfaces
{
    /// <summary>
    /// An entry of a texture chooser's popup: the filter, the item grid, a separator or a button.
    /// </summary>
    public interface IPopupItem
    {
    }
}
