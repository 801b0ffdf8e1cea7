using FenteNo.Filters.ViewModels;

namespace TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems
{
    /// <summary>
    /// Отступ между фильтрами
    /// </summary>
    public class MarginLayoutItem : LayoutItem
    {
        /// <summary>
        /// Вертикальный отступ
        /// </summary>
        public MarginItemsEnum VerticalOffset { get; }

        /// <summary>
        /// The offset comes only through this constructor; the JSON value such as "Middle" or
        /// "VeryVeryBig" must name a member of MarginItemsEnum.
        /// </summary>
        public MarginLayoutItem(MarginItemsEnum verticalOffset)
        {
            VerticalOffset = verticalOffset;
        }
    }
}
