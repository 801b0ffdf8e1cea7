/*
 * Chooses and builds the details view model for one overlay category by switching on the
 * category's OverlayType. User categories get a view model that also holds the overlays loader.
 * Free categories get the plain details view model. Purchased and XMembership categories get the
 * by-pack view model, which also holds the deserializer. Every product receives the same overlay
 * view model factory and event aggregator that were passed to this factory's constructor, so all
 * details tabs built here share them.
 */
using System;
using Prism.Events;
using TalleLin.Core.Overlays.Loaders;
using TalleLin.Core.Overlays.Models;
using TalleLin.Core.Overlays.Notifiers;
using TalleLin.Core.Overlays.Serialization;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;
using TalleLin.UI.ViewModels.RightPanel.Overlays.UserOverlays;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.Factories
{
	public class OverlayCategoryDetailsViewModelsFactory
	{
		private readonly OverlayViewModelsFactory _overlayViewModelsFactory;
		private readonly IOverlaysNotifier _notifier;
		private readonly IOverlaysLoader _overlaysLoader;
		private readonly IOverlaysDeserializer _overlaysDeserializer;
		private readonly IEventAggregator _eventAggregator;

		public OverlayCategoryDetailsViewModelsFactory(OverlayViewModelsFactory overlayViewModelsFactory,
			IOverlaysNotifier notifier, IOverlaysLoader overlaysLoader, IOverlaysDeserializer overlaysDeserializer, IEventAggregator eventAggregator)
		{
			_overlayViewModelsFactory = overlayViewModelsFactory;
			_notifier = notifier;
			_overlaysLoader = overlaysLoader;
			_overlaysDeserializer = overlaysDeserializer;
			_eventAggregator = eventAggregator;
		}

		public BaseOverlayCategoryViewModel CreateOverlayCategoryTab(IOverlayCategoryModel categoryModel)
		{
			switch (categoryModel.OverlayType)
			{
				case OverlayType.User:
					return CreateUserCategory(categoryModel);
				case OverlayType.Free:
					return CreateDefaultCategory(categoryModel);
				// Purchased and membership categories load their overlays by pack through the deserializer.
				case OverlayType.Purchased:
				case OverlayType.XMembership:
					return CreateCustomCategory(categoryModel);
			}
			// Reached for any OverlayType value with no case above, for example an integer cast to
			// the enum that names no member; no details view model exists for such a category.
			throw new ArgumentOutOfRangeException();
		}

		private BaseOverlayCategoryViewModel CreateCustomCategory(IOverlayCategoryModel categoryModel)
		{
			return new OverlayCategoryDetailsByPackViewModel(categoryModel, _overlayViewModelsFactory, _overlaysDeserializer, _eventAggregator);
		}

		private BaseOverlayCategoryViewModel CreateDefaultCategory(IOverlayCategoryModel categoryModel)
		{
			return new OverlayCategoryDetailsViewModel(categoryModel, _overlayViewModelsFactory, _eventAggregator);
		}

		private BaseOverlayCategoryViewModel CreateUserCategory(IOverlayCategoryModel categoryModel)
		{
			return new UserOverlayCategoryDetailsViewModel(categoryModel, _overlayViewModelsFactory, _overlaysLoader, _eventAggregator);
		}
	}
}
