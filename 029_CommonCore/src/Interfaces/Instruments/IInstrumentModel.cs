/*
 * An instrument's model: its filter type, edit id and brush settings, navigation between its sun
 * rays, mask and adjustments views, and binding to an edit and layer model.
 */
using Common.Core.Models.Instruments.Settings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.ImageProcessing.Layers.Edits;
using Common.Infrastructure.Interfaces.Filters;

namespace Common.Core.Interfaces.Instruments
{
    public interface IInstrumentModel
    {
        FilterType FilterType { get; }
        string EditId { get; }
        InstrumentBrushSettings BrushSettings { get; }
        void PrepareModelForEditMask();
        void NavigateToSunRays();
        void NavigateToMask();
        /// <summary>
        /// Takes both the index of the filter tab being left and the index of the tab to show.
        /// </summary>
        void NavigateToAdjustments(int previousFilterTabIndex, int filterTabIndex);
        void SetEditModel(IEditModel editModel, ILayerModel layerModel);
        /// <summary>
        /// The filter type is passed in, so description info is not limited to this model's own
        /// type.
        /// </summary>
        IDescriptionInfo GetDescriptionInfo(FilterType filterType);
    }
}
