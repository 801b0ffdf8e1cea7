/*
 * Keeps an overlay category's view models in step with its model. The constructor first assigns
 * CategoryModel: the setter moves the ChildAdded and ChildRemoved handlers from the old model to
 * the new one, announces the new Title and Description, and drops any built children. The
 * constructor then builds Packs. Each added or removed overlay drops the children again and
 * replaces Packs, and replacing Packs disposes the overlays of the replaced collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Infrastructure.Extensions;
using Common.MVVM;
using Prism.Events;
using TalleLin.Core.Overlays.Models;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Factories;

namespace TalleLin.UI.ViewModels.RightPanel.Overlays.Base
{
    /// <summary>
    /// A category of overlays: its overlays as children and grouped by pack. Both are rebuilt when
    /// the category gains or loses an overlay; Dispose releases the category and the children.
    /// </summary>
    public abstract class BaseOverlayCategoryViewModel : ObservableItem, IDisposable
    {
        private readonly OverlayViewModelsFactory _overlayViewModelsFactory;
        private IOverlayCategoryModel _categoryModel;
        private ObservableCollection<IDisposable> _children;
        private ObservableCollection<OverlayPackViewModel> _packs;

        protected IEventAggregator EventAggregator { get; }

        public IOverlayCategoryModel CategoryModel
        {
            get => _categoryModel;
            protected set
            {
                // The old model is captured before SetProperty overwrites the field, so its
                // handlers can still be removed. Assigning an equal value changes nothing and
                // keeps the subscriptions.
                var oldModel = _categoryModel;
                if (SetProperty(ref _categoryModel, value))
                {
                    Unsubscribe(oldModel);
                    Subscribe(value);
                    RaisePropertyChanged(nameof(Title));
                    RaisePropertyChanged(nameof(Description));
                    ResetChildren();
                }
            }
        }

        public string Title => CategoryModel?.LocalizedName;

        public string Description => CategoryModel?.LocalizedDescription;

        /// <summary>
        /// The category's entries, built on first read (after the subclass has been constructed).
        /// </summary>
        public ObservableCollection<IDisposable> Children => _children ??= CreateChildren().ToObservableCollection();

        public ObservableCollection<OverlayPackViewModel> Packs
        {
            get => _packs;
            protected set
            {
                var oldPacks = _packs;
                if (SetProperty(ref _packs, value))
                {
                    // Only the replaced collection's overlays are disposed, and only when the
                    // value really changed. Assigning the same collection disposes nothing.
                    DisposePacks(oldPacks);
                }
            }
        }

        protected BaseOverlayCategoryViewModel(IOverlayCategoryModel categoryModel, OverlayViewModelsFactory overlayViewModelsFactory, IEventAggregator eventAggregator)
        {
            _overlayViewModelsFactory = overlayViewModelsFactory;
            EventAggregator = eventAggregator;
            CategoryModel = categoryModel;
            // GetPacks reads CategoryModel, so it runs only after that is set, and the model
            // passed in must not be null.
            Packs = GetPacks();
        }

        /// <summary>
        /// One pack a pack of the category, its overlays in the pack's order; a category without
        /// packs gives one pack titled with the category's name and all its overlays.
        /// </summary>
        protected ObservableCollection<OverlayPackViewModel> GetPacks()
        {
            var overlays = CategoryModel.Children;
            if (!CategoryModel.Packs.HasItems())
            {
                return new OverlayPackViewModel(CategoryModel.LocalizedName, overlays.Select(CreateOverlay), CategoryModel)
                    .AsEnumerable()
                    .ToObservableCollection();
            }

            // Guids are matched to the category's overlays in the pack's order, and a guid with no
            // matching overlay is dropped. For example, a pack listing a, b, c where only a and c
            // exist shows a, then c. Each match gets its own CreateOverlay call, apart from the
            // entries in Children.
            return CategoryModel.Packs
                .Select(pack => new OverlayPackViewModel(pack.Name,
                    pack.OverlayGuids
                        .Select(guid => overlays.FirstOrDefault(x => x.Guid == guid))
                        .Where(x => x != null)
                        .Select(CreateOverlay),
                    CategoryModel))
                .ToObservableCollection();
        }

        protected virtual IEnumerable<IDisposable> CreateChildren()
        {
            // Subclasses may return other entries. The result is enumerated into Children only on
            // the first read after a reset.
            return CategoryModel.Children.Select(CreateOverlay);
        }

        public virtual void Dispose()
        {
            Unsubscribe(_categoryModel);
            _children.ForEachNullSafe(x => x.Dispose());
            DisposePacks(_packs);
        }

        private BaseOverlayViewModel CreateOverlay(IOverlayModel overlayModel)
        {
            return _overlayViewModelsFactory.CreateOverlayViewModel(overlayModel);
        }

        private void Subscribe(IOverlayCategoryModel categoryModel)
        {
            if (categoryModel != null)
            {
                categoryModel.ChildAdded += OnChildrenChanged;
                categoryModel.ChildRemoved += OnChildrenChanged;
            }
        }

        private void Unsubscribe(IOverlayCategoryModel categoryModel)
        {
            if (categoryModel != null)
            {
                categoryModel.ChildAdded -= OnChildrenChanged;
                categoryModel.ChildRemoved -= OnChildrenChanged;
            }
        }

        /// <summary>
        /// The changed overlay itself is ignored: both views are rebuilt in full from the model,
        /// the children lazily and the packs at once.
        /// </summary>
        private void OnChildrenChanged(IOverlayModel overlayModel)
        {
            ResetChildren();
            Packs = GetPacks();
        }

        /// <summary>
        /// Drops and disposes the entries; the next read of Children builds them anew.
        /// </summary>
        private void ResetChildren()
        {
            // The field is cleared before the old entries are disposed, so a read of Children
            // during disposal builds new entries instead of returning disposed ones.
            var oldChildren = _children;
            _children = null;
            oldChildren.ForEachNullSafe(x => x.Dispose());
            RaisePropertyChanged(nameof(Children));
        }

        private static void DisposePacks(IEnumerable<OverlayPackViewModel> packs)
        {
            // Disposes each pack's overlay entries; the pack view models themselves are not
            // disposed here.
            packs.ForEachNullSafe(pack => pack.Children.ForEachNullSafe(x => x.Dispose()));
        }
    }
}
