/*
 * Switch view model backed by an effect model value, with separate check and uncheck commands.
 * Each command updates the model, re-reads IsChecked from it, and then raises its own event.
 */
using Common.Settings;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Extensions;
using Prism.Commands;
using System;
using FenteNo.Filters.Models;

namespace FenteNo.Filters.ViewModels.Buttons
{
    public class ToggleSwitchViewModel : CheckButtonViewModel
    {
        private const double CheckButtonValue = 100;
        private readonly EffectModel _effectModel;

        public event EventHandler Checked;
        public event EventHandler Unchecked;

        public DelegateCommand UnCheckCommand => _uncheckCommand ??= new DelegateCommand(UncheckCommandExecute);

        private DelegateCommand _uncheckCommand;

        public ToggleSwitchViewModel(EffectModel effectModel) : base(effectModel.Name)
        {
            _effectModel = effectModel;
            _effectModel.ValueChanged += UpdateIsChecked;

            UpdateIsChecked();
        }

        /// <summary>
        /// This command toggles: a value that reads as true goes to 0, anything else goes to
        /// CheckButtonValue, and Checked fires either way.
        /// </summary>
        protected override void CheckCommandExecute()
        {
            double value = _effectModel.Value.ToBool()
                ? 0 
                : CheckButtonValue;
            _effectModel.UpdateValue(value);

            UpdateIsChecked();

            Checked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Always writes 0, then fires Unchecked even if the value was already 0.
        /// </summary>
        private void UncheckCommandExecute()
        {
            _effectModel.UpdateValue(0);

            UpdateIsChecked();

            Unchecked?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateIsChecked()
        {
            IsChecked = _effectModel.Value.ToBool();
        }
    }
}
