/*
 * Adds a translated title to a combobox effect and sends the selected entry to analytics after
 * each value update. The update is cast to an index into the base class's Values, with null
 * treated as 0; an index past the end sends nothing.
 */
using System.Collections.Generic;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.Web.Helpers;
using FenteNo.Filters.Models;

namespace FenteNo.Filters.ViewModels.BaseEffects
{
    public class TitledComboboxViewModel : ComboboxViewModel
    {
        public string Title { get; }

        public TitledComboboxViewModel(EffectModel model, List<string> values) :
            base(model, values)
        {
	        // A null model name leaves Title null.
	        Title = model.Name?.Translate();
		}

        protected override void UpdateValueCommandExecute(double? update)
        {
            base.UpdateValueCommandExecute(update);
            SendAnalytics(update);
        }

        private void SendAnalytics(double? indexValue)
        {
            var index = (int)indexValue.GetValueOrDefault();
            if (Values.HasItems() && Values.Count > index)
            {
	            var value = Values[index];
	            Analytics.Send(AnalyticsEventsEnum.ModelCombobox, value);
            }
        }
    }
}
