/*
 * Checkbox used for texture flipping. Whenever an incoming value is not close to the stored one it
 * is recorded in _lastValue, and every update is then passed unchanged to the base checkbox.
 */
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Extensions;
using FenteNo.Filters.ViewModels.BaseEffects;
using FenteNo.Filters.Models;


namespace FenteNo.Filters.ViewModels.Buttons
{
    internal class FlipCheckboxViewModel : CheckboxViewModel
    {
        private double? _lastValue;

        public FlipCheckboxViewModel(EffectModel model, LayerInfo? layerInfo = null) : base(model, layerInfo)
        {
        }

        protected override void UpdateValueCommandExecute(double? update)
        {
            if (!update.IsCloseTo(_lastValue))
            { 
                _lastValue = update;
            }

            base.UpdateValueCommandExecute(update);
        }
    }
}
