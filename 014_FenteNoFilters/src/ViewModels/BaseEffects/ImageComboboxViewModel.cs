/*
 * Image drop-down effect that builds one item per value and commits the selection through the base
 * pipeline. It then sends an analytics event carrying the untranslated string at the selected
 * index, and raises the user-change event.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Special;
using Common.Web.Helpers;
using FenteNo.Filters.Models;

namespace FenteNo.Filters.ViewModels.BaseEffects
{
    public class ImageComboboxViewModel : BaseEffectViewModel
    {
        private readonly EffectModel _model;
        private List<string> _originalValues;

        public ObservableCollection<ImageComboboxItemViewModel> Values { get; }

        public ImageComboboxViewModel(EffectModel model, List<string> values)
            : base(model)
        {
            _model = model;
            _originalValues = values;

            // A null list yields an empty collection rather than a null one.
            if (values != null)
            {
                Values = new ObservableCollection<ImageComboboxItemViewModel>();

                foreach (var value in values)
                {
                    Values.Add(new ImageComboboxItemViewModel(value));
                }
            }
            else
            {
                Values = new ObservableCollection<ImageComboboxItemViewModel>();
            }
        }

        protected override void UpdateValueCommandExecute(double? update)
        {
            if (update.HasValue)
            {
                UpdateValue(update.Value);
            }

            // Analytics and the user-change event run even when update is null.
            SendAnalytics(update);

            Model.RaiseUserChangedValue();
        }

        private void SendAnalytics(double? indexValue)
        {
            // The value is truncated to an index, so 2.9 becomes 2, and a null value becomes index
            // 0.
            int index = (int)indexValue.GetValueOrDefault();
            // Indexes outside the list, such as -1 or the list's count, send nothing. Empty
            // strings are skipped as well.
            if (_originalValues.HasItems() && index >= 0 && _originalValues.Count > index)
            {
                string value = _originalValues[index];
                if (!string.IsNullOrEmpty(value))
                {
                    Analytics.Send(AnalyticsEventsEnum.ValuesChanged, value);
                }
            }
        }
    }
}
