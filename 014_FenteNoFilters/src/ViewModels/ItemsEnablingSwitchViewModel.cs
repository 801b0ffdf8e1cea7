/*
 * A filter list item that pairs a toggle switch with a group of child items. The children are
 * visible only while the switch's effect value converts to true. The toggle wraps the same effect
 * model, and any change to that effect's value re-notifies ItemsVisible.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels.Base;
using FenteNo.Filters.ViewModels.Buttons;

namespace FenteNo.Filters.ViewModels
{
    public class ItemsEnablingSwitchViewModel : BaseFilterItem, IResettableFilterItem
    {
        private readonly EffectModel _effectModel;
        private readonly FilterModel _filterModel;

        public string Title { get; }

        public ObservableCollection<IFilterItem> Items { get; }

        public ToggleSwitchViewModel Texture { get; }

        public bool ItemsVisible => _effectModel?.Value.ToBool() ?? false;

        public ItemsEnablingSwitchViewModel(FilterModel filterModel, string title, EffectModel effectModel,
            IEnumerable<IFilterItem> items)
        {
            Title = title.Translate();
            Items = new ObservableCollection<IFilterItem>(items);

            _filterModel = filterModel;
            _effectModel = effectModel;
            _effectModel.ValueChanged += OnEffectValueChanged;

            Texture = new ToggleSwitchViewModel(effectModel);
        }

        private void OnEffectValueChanged()
        {
            RaisePropertyChanged(nameof(ItemsVisible));
        }

        /// <summary>
        /// Resets the switch's own effect first, then each child. Resettable children, including
        /// nested switches, reset themselves. Other children have their effect looked up by
        /// parameter name and set back to its default value. Children with no matching effect are
        /// skipped.
        /// </summary>
        public void Reset()
        {
            _effectModel.Reset();
            foreach (var filterItem in Items)
            {               
                if (filterItem is IResettableFilterItem resettableFilterItem)
                {
                    resettableFilterItem.Reset();
                    continue;
                }

                var model = _filterModel.GetEffect(filterItem.GetParamName());
                model?.UpdateValue(model.DefaultValue, false, false);
            }
        }
    }
}
