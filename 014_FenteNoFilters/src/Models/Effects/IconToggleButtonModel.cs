/*
 * Abstract base for toggle-button effects that carry an icon. Subclasses must supply the icon path
 * data and its width and height, while all value handling stays in EffectModel.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;

namespace FenteNo.Filters.Models.Effects
{
    public abstract class IconToggleButtonModel : EffectModel
    {
        public abstract string IconData { get; }
        public abstract double IconWidth { get; }
        public abstract double IconHeight { get; }

        public IconToggleButtonModel(IFilterModel filter, IEffectDTO effect,
                                        ILocalHistoriesManager localHistoriesManager, IModeManager modeManager)
            : base(filter, effect, localHistoriesManager, modeManager) { }
    }
}
