/*
 * A paint-style button that, instead of starting painting, publishes SkyReplacementFilterChanged
 * carrying its filter model. It unchecks itself when Escape is pressed.
 */
using System.Windows.Input;
using Common.Filters.Events.FiltersEvents;
using Common.Infrastructure.Enums;
using Common.Localizer;
using Common.Localizer.Helpers;
using Prism.Events;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels.Buttons;
using Common.Filters.Events;

namespace BravoRix.Filters.ViewModels.Buttons
{
    public class PlaceHorizonViewModel : PaintButtonViewModel
    {
        private readonly IEventAggregator _eventAggregator;

        public PlaceHorizonViewModel(
            FilterModel filterModel,
            string text,
            IEventAggregator eventAggregator)
            : base(filterModel, text.Translate(), NavigationToViewEnum.TextureSelectionButtonPanel, eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        protected override void StartPaint()
        {
            StartMoveTexture();
        }

        protected override void OnEscapeKeyDownEvent(KeyEventArgs e)
        {
            Uncheck();
        }

        public void StartMoveTexture()
        {
            // Each call publishes a fresh parameters object holding the button's filter model.
            FilterChangedParameters parameters = new(FilterModel);
            _eventAggregator.GetEvent<SkyReplacementFilterChanged>().Publish(parameters);
        }
    }
}
