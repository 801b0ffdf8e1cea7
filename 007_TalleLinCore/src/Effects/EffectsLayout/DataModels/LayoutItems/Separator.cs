namespace TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems
{
    /// <summary>
    /// Разделитель
    /// </summary>
    internal class Separator : LayoutItem
    {
    }
}
