using System.Linq;
using Common.Core.Interfaces.Instruments;
using Common.Core.Models.Instruments.Settings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.LayersEvents;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.ImageProcessing.Layers.Edits;
using Common.Infrastructure.Interfaces.Filters;
using Prism.Events;

namespace Common.Core.Models.Instruments
{
    /// <summary>
    /// The model behind an instrument's panel (a filter, the people tool, a brush mode): its
    /// filter type and edit, its brush settings, its description, and the switch between its
    /// adjustments and its mask, which tells the rest of the program whether a mask is shown.
    /// </summary>
    public abstract class BaseInstrumentModel : IInstrumentModel
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IDescriptionInfoProvider _descriptionInfoProvider;
        private readonly IFiltersAvailabilityProvider _filtersAvailabilityProvider;

        protected BaseInstrumentModel(FilterType filterType, IFiltersAvailabilityProvider filtersAvailabilityProvider,
            IEventAggregator eventAggregator, IDescriptionInfoProvider descriptionInfoProvider)
        {
            FilterType = filterType;
            _filtersAvailabilityProvider = filtersAvailabilityProvider;
            _eventAggregator = eventAggregator;
            _descriptionInfoProvider = descriptionInfoProvider;
        }

        public FilterType FilterType { get; }

        /// <summary>
        /// The id of the edit the instrument works on; empty for an instrument without one.
        /// </summary>
        public abstract string EditId { get; }

        /// <summary>
        /// True when the instrument is one that the lite version does not offer.
        /// </summary>
        public bool IsFilterInLiteVersion => _filtersAvailabilityProvider?.NotSupportedLiteVersionFilters?.Contains(FilterType) == true;

        /// <summary>
        /// Whether the split compare view can show the instrument's effect.
        /// </summary>
        public virtual bool AllowsSplitCompare => true;

        public InstrumentBrushSettings BrushSettings => Settings;

        protected virtual InstrumentBrushSettings Settings { get; set; } = new InstrumentBrushSettings();

        public virtual bool IsFilterChanged() => false;

        public virtual void SetEditModel(IEditModel editModel, ILayerModel layerModel)
        {
        }

        public virtual void PrepareModelForEditMask()
        {
        }

        public virtual void OnEditUpdated()
        {
        }

        public virtual void NavigateToSunRays()
        {
        }

        public virtual void NavigateToMask()
        {
            _eventAggregator?.GetEvent<MaskingVisibilityChanged>().Publish(true);
        }

        public virtual void NavigateToAdjustments(int previousFilterTabIndex, int filterTabIndex)
        {
            _eventAggregator?.GetEvent<MaskingVisibilityChanged>().Publish(false);
        }

        public IDescriptionInfo GetDescriptionInfo(FilterType filterType) => _descriptionInfoProvider?.GetDescriptionInfo(filterType);
    }
}
