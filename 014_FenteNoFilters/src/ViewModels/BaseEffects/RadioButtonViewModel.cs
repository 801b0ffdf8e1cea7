/*
 * Shows a fixed list of translated option labels for a radio-button effect and reports the chosen
 * label to analytics after each value update. The base class applies the update first, and the
 * updated value is then read as an index into Values.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Filters.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.Web.Helpers;
using FenteNo.Filters.Models;

namespace FenteNo.Filters.ViewModels.BaseEffects
{
    public class RadioButtonViewModel : BaseEffectViewModel
    {
        public ObservableCollection<string> Values { get; }

		public RadioButtonViewModel(EffectModel model, List<string> values) : base(model)
        {
            // A null list gives an empty collection.
            Values = new ObservableCollection<string>(values?.Translate() ?? Enumerable.Empty<string>());
        }

        protected override void UpdateValueCommandExecute(double? update)
        {
            base.UpdateValueCommandExecute(update);
            SendAnalytics(update);
        }

        /// <summary>
        /// The value is cast to int, with null treated as 0, e.g. 2.0 selects the third label; an
        /// index past the end or an empty label sends nothing.
        /// </summary>
        private void SendAnalytics(double? indexValue)
        {
            var index = (int)indexValue.GetValueOrDefault();
            if (Values.HasItems() && Values.Count > index)
            {
                var value = Values[index];
                if (!string.IsNullOrEmpty(value))
                {
                    Analytics.Send(AnalyticsEventsEnum.ModelItemMode, value);
                }
            }
        }
    }
}
