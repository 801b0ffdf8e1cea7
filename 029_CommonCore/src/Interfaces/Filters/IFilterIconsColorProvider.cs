using Common.Core.DataModels;

namespace Common.Core.Interfaces.Filters
{
    public interface IFilterIconsColorProvider
    {
        /// <summary>
        /// The colour, as "#RRGGBB", of the icon at its place in the gradient.
        /// </summary>
        string GetIconColor(IconColor iconColor);
    }
}
