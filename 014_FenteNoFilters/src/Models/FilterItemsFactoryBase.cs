/*
 * Base for factories that turn a filter's effect models into panel items. A subclass decides the
 * item list in GetFilterItems and calls CreateItem per effect. The shared FilterModel supplies
 * each control's option lists for a layer and builds slider view models.
 */
using System.Collections.Generic;
using Common.Filters.Interfaces;
using Common.Infrastructure.ImageProcessing.Layers;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models.Effects;
using FenteNo.Filters.ViewModels;
using FenteNo.Filters.ViewModels.BaseEffects;
using FenteNo.Filters.ViewModels.Buttons;

namespace FenteNo.Filters.Models
{
    public abstract class FilterItemsFactoryBase : IFilterItemsFactory
    {
        #region Fields

        /// <summary>
        /// Static, so every factory and every list shares this single separator instance.
        /// </summary>
        protected static readonly FilterSeparatorViewModel Separator = new FilterSeparatorViewModel();

        private readonly FilterModel _filterModel;

        #endregion

        #region Constructors

        protected FilterItemsFactoryBase(FilterModel filterModel)
        {
            _filterModel = filterModel;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Формирователь, может быть разным под разные условия
        /// </summary>
        public abstract List<IFilterItem> GetFilterItems();

        #endregion

        #region Internal private methods

        /// <summary>
        /// Содать вьюмодель нужных параметров
        /// Вьюмодели могут добавлять прочие вьюмодели
        /// Но прочие вьюмодели не создают параметры, которые не относятся к ним
        /// </summary>
        protected IFilterItem CreateItem(IEffectModel effect, LayerInfo layerInfo)
        {
            // The first matching case wins, so this order decides which view model a model
            // matching several patterns gets.
            switch (effect)
            {
                case ImageComboBoxModel imageComboBoxModel:
                    // The as-cast yields null when the expanded data is not a string list, so the
                    // combobox view model can receive null values. The same holds for the two
                    // comboboxes below.
                    var imageComboBoxValues = _filterModel.GetExpandedFilterData(imageComboBoxModel.ParamName, layerInfo) as List<string>;
                    return new ImageComboboxViewModel(imageComboBoxModel, imageComboBoxValues);
                case TitledComboBoxModel titledComboBoxModel:
                    var titledComboBoxValues = _filterModel.GetExpandedFilterData(titledComboBoxModel.ParamName, layerInfo) as List<string>;
                    return new TitledComboboxViewModel(titledComboBoxModel, titledComboBoxValues);
                case ComboBoxModel comboBoxModel:
                    var comboBoxValues = _filterModel.GetExpandedFilterData(comboBoxModel.ParamName, layerInfo) as List<string>;
                    return new ComboboxViewModel(comboBoxModel, comboBoxValues);
                // Chosen only when the data is a string list with at least three entries.
                // Otherwise matching continues with the later cases and can end in null.
                case TripleButtonModel tripleButtonModel
                    when _filterModel.GetExpandedFilterData(tripleButtonModel.ParamName, layerInfo) is List<string> { Count: >= 3 } tripleButtonValues:
                    return new TripleButtonViewModel(tripleButtonModel, tripleButtonValues, layerInfo);
                // A radio button needs its values as a string list; other data falls through like
                // the triple button.
                case RadioButtonModel radioButtonModel
                    when _filterModel.GetExpandedFilterData(radioButtonModel.ParamName, layerInfo) is List<string> radioButtonValues:
                    return new RadioButtonViewModel(radioButtonModel, radioButtonValues);
                case CheckBoxModel checkBoxModel:
                    return new CheckboxViewModel(checkBoxModel, layerInfo);
                case ToggleButtonModel toggleButtonModel:
                    return new ToggleButtonViewModel(toggleButtonModel);
                case IconToggleButtonModel iconToggleButtonModel:
                    return new IconButtonViewModel(iconToggleButtonModel);
                // Slider creation is delegated to the filter model, which takes the layer into
                // account.
                case ISliderEffectModel sliderEffectModel:
                    return _filterModel.CreateSliderViewModel(sliderEffectModel, layerInfo);
            }

            // Effects matching no case give null, which callers must handle.
            return null;
        }

        #endregion
    }
}
