/*
 * Checked button backed by an effect model value. Pressing it writes 0 when the value reads as
 * true through ToBool and CheckButtonValue otherwise. IsChecked is re-read from the model after
 * each write and on every model ValueChanged event.
 */
using Common.Infrastructure.Logics;
using Prism.Commands;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Settings;
using FenteNo.Filters.Models;

namespace FenteNo.Filters.ViewModels.Buttons
{
    public class ToggleButtonViewModel : CheckButtonViewModel
    {
        private const double CheckButtonValue = 10;
        private readonly EffectModel _effectModel;

        /// <summary>
        /// The effect's Name becomes the button label, and Reinit sets the initial checked state
        /// from the model.
        /// </summary>
        public ToggleButtonViewModel(EffectModel effectModel) : base(effectModel.Name)
        {
            _effectModel = effectModel;
            effectModel.ValueChanged += UpdateIsChecked;
            Reinit();
        }

        protected override void CheckCommandExecute()
        {
            double value = _effectModel.Value.ToBool()
                ? 0
                : CheckButtonValue;
            _effectModel.UpdateValue(value);

            UpdateIsChecked();
        }

        public void Reinit()
        {
            UpdateIsChecked();
        }

        private void UpdateIsChecked()
        {
            IsChecked = _effectModel.Value.ToBool();
        }
    }
}
