/*
 * Toggle button that also exposes an icon's path data, width and height, read straight from the
 * IconToggleButtonModel passed in; the same model drives the inherited toggle behaviour through
 * the base constructor.
 */
using Common.Infrastructure.Logics;
using Prism.Commands;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using FenteNo.Filters.Models.Effects;

namespace FenteNo.Filters.ViewModels.Buttons
{
    public class IconButtonViewModel : ToggleButtonViewModel
    {
        private readonly IconToggleButtonModel _iconToggleButtonModel;
        public string IconData => _iconToggleButtonModel.IconData;

        public double IconWidth => _iconToggleButtonModel.IconWidth;

        public double IconHeight => _iconToggleButtonModel.IconHeight;

        public IconButtonViewModel(IconToggleButtonModel effectModel) : base(effectModel)
        {
            _iconToggleButtonModel = effectModel;
        }
    }
}
