/*
 * Base view model for an expandable filter panel that ties tab switching, favourites and
 * feature-discovery flags to an instrument model. Setting CurrentTabIndex fires OnTabChanged,
 * whose handler is attached in the constructor; it tells the model to show the mask or the
 * adjustments and then runs the subclass hook. Expanding first re-syncs the model, using tab 0 as
 * the previous index, and records which features are still new. Favourite changes are written to
 * common settings, the context menu is re-raised and FavoritesChanged fires. Commands are built on
 * first read and cached.
 */
using System;
using System.Collections.ObjectModel;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.Settings;
using Common.UI.DataModels;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;
using FenteNo.DAM.Infrastructure.ViewModels.Instruments;
using FenteNo.Filters.Interfaces;
using Common.Infrastructure.Interfaces.Filters;
using Common.Settings.FeaturesDiscoverability;
using Common.Infrastructure.Converters;

namespace FenteNo.Filters.ViewModels.Base
{
    public abstract class BaseInstrumentViewModel : CollapsibleViewModel, IInstrument
    {
        /// <summary>
        /// Index of the mask tab. On this tab the model is sent to the mask view and the pending
        /// new-mask-features flag is cleared; any other index sends it to adjustments.
        /// </summary>
        protected const int MaskTabIndex = 2;

        private readonly IInstrumentModel _model;
        private readonly ICommonSettings _commonSettings;
        private readonly IFeaturesDiscoverabilityHelper _featuresDiscoverabilityHelper;

        /// <summary>
        /// Filled from the model on the first read of DescriptionInfo. A null result is not kept,
        /// so the model is asked again on the next read.
        /// </summary>
        private IDescriptionInfo _descriptionInfo;
        private int _currentTabIndex;
        private DelegateCommand _deleteCommand;
        private DelegateCommand _checkoutCommand;
        private DelegateCommand<bool?> _filterQuickCompareCommand;
        private DelegateCommand<bool?> _isUseCommand;
        private DelegateCommand _addToFavoritesCommand;
        private DelegateCommand _removeFromFavoritesCommand;
        private DelegateCommand _openLinkCommand;
        private DelegateCommand _infoButtonCommand;
        private DelegateCommand _refineMaskCommand;
        private bool _hasNewMaskFeatures;
        /// <summary>
        /// Stays null until IsFilterDiscovered is first read, which fills it from the
        /// discoverability helper.
        /// </summary>
        private bool? _isFilterDiscovered;

        public abstract string Name { get; }
        public abstract bool IsAccessible { get; }
        public abstract bool IsFilterApplicable { get; }
        public abstract bool IsFilterChanged { get; }
        public abstract bool IsFilterEffectsChanged { get; }
        public abstract bool IsMaskingVisible { get; }
        public abstract bool IsMenuVisible { get; }
        public abstract bool IsFilterEnabled { get; set; }
        public virtual bool IsMaskingAlwaysEnabled => false;
        public string GroupIdentifier { get; set; }
        public bool IsFavorite { get; set; }
        public virtual bool IsFilterInLiteVersion => false;
        public virtual bool IsLockEditVisible => false;
        public virtual bool IsQuickCompareVisible => true;
        public virtual bool IsQuickCompare { get; set; }
        public string IconColor { get; set; }
        public bool IsPaidTool { get; set; }
        public virtual string AdjustmentsTabHeader => TranslatorExtension.Translate("Adjustments");
        public abstract ObservableCollection<IFilterItem> Items { get; }
        public virtual bool IsIndicateRawMode => false;
        public virtual bool IsRefineMaskAvailable => false;

        public event Action<int> OnTabChanged;
        public event Action<FilterType, bool> FavoritesChanged;

        /// <summary>
        /// Mask copy and paste is hidden only for the SelectiveRemoval filter type.
        /// </summary>
        public bool IsCopyPasteMaskVisible => FilterType != FilterType.SelectiveRemoval;

        public virtual ExtraFilterTabViewModel ExtraFilterTab => null;
        public string DebugDisplay => FilterType.ToString();

        public DelegateCommand<bool?> IsUseCommand
        {
            // Each command is created on first access and the same instance is returned
            // afterwards, so bindings always hold one object.
            get { return _isUseCommand ?? (_isUseCommand = new DelegateCommand<bool?>(IsUseCommandExecute)); }
        }

        public DelegateCommand DeleteCommand
        {
            get { return _deleteCommand ?? (_deleteCommand = new DelegateCommand(DeleteCommandExecute)); }
        }

        public DelegateCommand CheckoutCommand
        {
            get { return _checkoutCommand ?? (_checkoutCommand = new DelegateCommand(CheckoutCommandExecute)); }
        }

        public DelegateCommand<bool?> FilterQuickCompareCommand
        {
            get
            {
                return _filterQuickCompareCommand ?? (_filterQuickCompareCommand =
                    new DelegateCommand<bool?>(QuickCompareCommandExecute));
            }
        }

        /// <summary>
        /// A new collection is built on every read, so raising a change for this property is enough
        /// to rebuild the menu.
        /// </summary>
        public ObservableCollection<ICommonMenuItem> ContextMenuItems => GetContextMenu();

        public DelegateCommand AddToFavoritesCommand => _addToFavoritesCommand ??
            (_addToFavoritesCommand = new DelegateCommand(AddToFavoritesCommandExecute));

        public DelegateCommand RemoveFromFavoritesCommand => _removeFromFavoritesCommand ??
            (_removeFromFavoritesCommand = new DelegateCommand(RemoveFromFavoritesCommandExecute));

        public DelegateCommand OpenLinkCommand => _openLinkCommand ??
            (_openLinkCommand = new DelegateCommand(OpenLinkCommandExecute));

        public DelegateCommand InfoButtonCommand => _infoButtonCommand ??
            (_infoButtonCommand = new DelegateCommand(InfoButtonCommandExecute));

        public DelegateCommand RefineMaskCommand => _refineMaskCommand ??
            (_refineMaskCommand = new DelegateCommand(RefineMaskCommandExecute));

        public FilterType FilterType => _model.FilterType;
        public bool HasInfo => GetHasInfo();

        public IDescriptionInfo DescriptionInfo => _descriptionInfo ??
            (_descriptionInfo = _model.GetDescriptionInfo(FilterType));

        public int CurrentTabIndex
        {
            get => _currentTabIndex;
            set
            {
                // The old index is captured before SetProperty so the handler can pass it to
                // NavigateToAdjustments. The event fires even when the value did not change.
                var previousTabIndex = _currentTabIndex;
                SetProperty(ref _currentTabIndex, value);
                OnTabChanged.Invoke(previousTabIndex);
            }
        }

        public virtual bool HasNewMaskFeatures
        {
            get => _hasNewMaskFeatures;
            protected set => SetProperty(ref _hasNewMaskFeatures, value);
        }

        public bool IsFilterDiscovered
        {
            // Discovered means not new: a feature the helper still reports as new yields false.
            // The answer is stored on first read.
            get => _isFilterDiscovered ??= !_featuresDiscoverabilityHelper.IsNew(GetDiscoverableFeature());
            protected set => SetProperty(ref _isFilterDiscovered, value);
        }

        protected BaseInstrumentViewModel(
            IInstrumentCollapser collapser,
            IInstrumentModel model,
            ICommonSettings commonSettings,
            IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper)
            : base(collapser, model)
        {
            _model = model;
            _commonSettings = commonSettings;
            _featuresDiscoverabilityHelper = featuresDiscoverabilityHelper;
            // This subscription keeps OnTabChanged non-null for the direct Invoke in the
            // CurrentTabIndex setter.
            OnTabChanged += OnCurrentTabChanged;
        }

        public virtual void SetDefaults()
        {
            // implement in inherited class if required
        }

        #region Overrides

        protected abstract void DeleteCommandExecute();

        protected virtual void IsUseCommandExecute(bool? obj)
        {
            // implemented in inherited class
        }

        protected virtual void CheckoutCommandExecute()
        {
            // implemented if required
        }

        protected abstract void CurrentTabChangedExecute();

        protected abstract void QuickCompareCommandExecute(bool? isQuickCompare);

        #endregion

        public virtual ObservableCollection<ICommonMenuItem> GetContextMenu()
        {
            // The menu offers exactly one entry, add when this is not a favourite and remove when
            // it is, and both entries reuse the cached commands.
            if (!IsFavorite)
            {
                return new ObservableCollection<ICommonMenuItem>
                {
                    new SelectableMenuItem(TranslatorExtension.Translate("Add to Favorites"),
                        AddToFavoritesCommand)
                };
            }

            return new ObservableCollection<ICommonMenuItem>
            {
                new SelectableMenuItem(TranslatorExtension.Translate("Remove from Favorites"),
                    RemoveFromFavoritesCommand)
            };
        }

        private void OpenLinkCommandExecute()
        {
            UrlManager.OpenUrl(DescriptionInfo.Link, false, true);
        }

        private void InfoButtonCommandExecute()
        {
        }

        private void AddToFavoritesCommandExecute()
        {
            // The settings key is the enum name of FilterType, so adding and removing must both
            // use the same ToString form.
            _commonSettings.AddFavoriteTool(FilterType.ToString());
            SetIsFavorite(true);
            // The second argument is false after adding and true after removing.
            FavoritesChanged?.Invoke(FilterType, false);
        }

        private void RemoveFromFavoritesCommandExecute()
        {
            _commonSettings.DeleteFavoriteTool(FilterType.ToString());
            SetIsFavorite(false);
            FavoritesChanged?.Invoke(FilterType, true);
        }

        private bool GetHasInfo()
        {
            // Info counts as present only when both the hint and the link are non-empty; a null
            // DescriptionInfo counts as no info.
            return !string.IsNullOrEmpty(DescriptionInfo?.Hint) && !string.IsNullOrEmpty(DescriptionInfo?.Link);
        }

        public void SetIsFavorite(bool isFavorite)
        {
            IsFavorite = isFavorite;
            // IsFavorite is an auto-property that raises no notification, so the menu property is
            // raised here to swap the add and remove entries.
            RaisePropertyChanged(nameof(ContextMenuItems));
        }

        public void RaiseIconColorChanged()
        {
            RaisePropertyChanged(nameof(IconColor));
        }

        protected override void StartExpand(bool isUserExpandFilter)
        {
            // Passes 0 as the previous index. Expanding on tab 1 calls NavigateToAdjustments(0,
            // 1), while expanding on tab 2 calls NavigateToMask instead.
            CheckTabs(0);
            // Read again on every expand, so the flag follows the helper's current answer.
            HasNewMaskFeatures = _featuresDiscoverabilityHelper.IsNew(DiscoverableFeatures.SelMask);
            // On the first expand this filter's feature is marked as seen and the stored flag
            // flips, so later expands skip the helper call.
            if (!IsFilterDiscovered)
            {
                _featuresDiscoverabilityHelper.MarkAsSeen(GetDiscoverableFeature());
                IsFilterDiscovered = true;
            }

            // The base expand runs last, after the model and the flags are set.
            base.StartExpand(isUserExpandFilter);
        }

        /// <summary>
        /// Subclasses return their own feature; otherwise None is used for both the lookup and
        /// MarkAsSeen.
        /// </summary>
        protected virtual DiscoverableFeatures GetDiscoverableFeature()
        {
            return DiscoverableFeatures.None;
        }

        private void OnCurrentTabChanged(int previousTabIndex)
        {
            // The model is told where to navigate before the subclass hook runs.
            CheckTabs(previousTabIndex);
            CurrentTabChangedExecute();
            
            // Example: with new mask features pending, a switch from tab 0 to 2 calls
            // NavigateToMask, marks SelMask as seen and clears the flag. A switch to tab 1 leaves
            // the flag set.
            if (HasNewMaskFeatures && CurrentTabIndex == MaskTabIndex)
            {
                _featuresDiscoverabilityHelper.MarkAsSeen(DiscoverableFeatures.SelMask);
                HasNewMaskFeatures = false;
            }
        }

        private void CheckTabs(int previousTabIndex)
        {
            if (CurrentTabIndex == MaskTabIndex)
            {
                _model.NavigateToMask();
            }
            else
            {
                _model.NavigateToAdjustments(previousTabIndex, CurrentTabIndex);
            }
        }

        private void RefineMaskCommandExecute()
        {
        }
    }
}
