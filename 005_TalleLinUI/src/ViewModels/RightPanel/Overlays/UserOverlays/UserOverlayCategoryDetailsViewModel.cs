/*
 * Category details view model for user overlays that puts one add-new item in front of the
 * children the base class creates. The item is made once in the constructor, so every call of
 * CreateChildren returns the same instance first.
 */
using System.Collections.Generic;
using System.Linq;
using TalleLin.Core.Overlays.Loaders;
using TalleLin.Core.Overlays.Models;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Factories;
using Common.Infrastructure.Extensions;
using Prism.Events;
namespace TalleLin.UI.ViewModels.RightPanel.Overlays.UserOverlays
{
    internal class UserOverlayCategoryDetailsViewModel : BaseOverlayCategoryViewModel
    {
        private readonly AddNewOverlayViewModel _addNewOverlayViewModel;
        public UserOverlayCategoryDetailsViewModel(IOverlayCategoryModel categoryModel,
                                                   OverlayViewModelsFactory overlayViewModelsFactory,
                                                   IOverlaysLoader overlaysLoader,
                                                   IEventAggregator eventAggregator)
            : base(categoryModel, overlayViewModelsFactory, eventAggregator)
        {
            _addNewOverlayViewModel = new AddNewOverlayViewModel(overlaysLoader);
        }
        protected override IEnumerable<System.IDisposable> CreateChildren()
        {
            // AsEnumerable turns the single item into a sequence that Concat can prepend. For
            // example, three base children yield four items, with the add-new item at index 0.
            return _addNewOverlayViewModel.AsEnumerable().Concat(base.CreateChildren());
        }
    }
}
