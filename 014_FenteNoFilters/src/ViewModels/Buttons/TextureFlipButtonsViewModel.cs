/*
 * Groups two flip checkboxes, one horizontal and one vertical, each wrapping its own effect model,
 * with a shared IsEnabled flag the view can bind for the pair. Both children are built once in the
 * constructor, yet both properties remain settable through SetProperty.
 */
using Common.Localizer.Helpers;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels.Base;
using Common.Settings;
using Prism.Commands;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.ViewModels.Buttons;

namespace FenteNo.Filters.ViewModels.Buttons
{
    public class TextureFlipButtonsViewModel : BaseFilterItem
    {
        private IFilterItem _flipVertical;
        private IFilterItem _flipHorizontal;

        private bool _isEnabled;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                SetProperty(ref _isEnabled, value);
            }
        }

        public IFilterItem FlipVerticaly
        {
            get { return _flipVertical; }
            set
            {
                SetProperty(ref _flipVertical, value);
            }
        }

        public IFilterItem FlipHorizontal
        {
            get { return _flipHorizontal; }
            set
            {
                SetProperty(ref _flipHorizontal, value);
            }
        }
  
        /// <summary>
        /// Note the argument order: the horizontal effect comes first, unlike the order in which
        /// the properties are declared.
        /// </summary>
        public TextureFlipButtonsViewModel(EffectModel flipHEffect, EffectModel flipVEffect)
        {
            FlipHorizontal = new FlipCheckboxViewModel(flipHEffect);
            FlipVerticaly = new FlipCheckboxViewModel(flipVEffect);
        }
    }
}
