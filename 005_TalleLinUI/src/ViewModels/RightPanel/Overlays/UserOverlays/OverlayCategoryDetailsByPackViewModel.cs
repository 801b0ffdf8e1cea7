/*
 * Category details view model that rebuilds its packs whenever the overlays deserializer reports a
 * change. The handler swaps in the category model it receives and recomputes Packs from it.
 * Dispose detaches the handler before the base cleanup, so the deserializer stops calling into a
 * disposed view model.
 */
using TalleLin.Core.Overlays.Models;
using TalleLin.Core.Overlays.Serialization;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Factories;
using Prism.Events;
namespace TalleLin.UI.ViewModels.RightPanel.Overlays.UserOverlays
{
    internal class OverlayCategoryDetailsByPackViewModel : BaseOverlayCategoryViewModel
    {
        private readonly IOverlaysDeserializer _overlaysDeserializer;

        public OverlayCategoryDetailsByPackViewModel(IOverlayCategoryModel categoryModel,
                                                     OverlayViewModelsFactory overlayViewModelsFactory,
                                                     IOverlaysDeserializer overlaysDeserializer,
                                                     IEventAggregator eventAggregator)
            : base(categoryModel, overlayViewModelsFactory, eventAggregator)
        {
            _overlaysDeserializer = overlaysDeserializer;
            overlaysDeserializer.OverlaysChanged += OnOverlaysChanged;
        }

        /// <summary>
        /// Any change event replaces this view model's category with the one passed in; the overlay
        /// type argument is not read.
        /// </summary>
        private void OnOverlaysChanged(IOverlayCategoryModel categoryModel, OverlayType type)
        {
            CategoryModel = categoryModel;
            Packs = GetPacks();
        }

        public override void Dispose()
        {
            _overlaysDeserializer.OverlaysChanged -= OnOverlaysChanged;
            base.Dispose();
        }
    }
}
