/*
 * Base for instruments tied to a navigation module. It takes the display name from the filter type
 * and keeps one changed flag behind both change properties. On expand it moves the navigation
 * manager to its own module, and on collapse back to ProCrop.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.Settings;
using FenteNo.Filters.Interfaces;
using Common.Infrastructure.Interfaces.Filters;
using Common.Settings.FeaturesDiscoverability;
using Common.Infrastructure.Converters;

namespace FenteNo.Filters.ViewModels.Base
{
    public abstract class InstrumentViewModel : BaseBrushViewModel
    {
        private bool _isChanged;
        private bool _isFilterEnabled;
        private string _parentPanelName;

        public NavigationToViewEnum Mode { get; }
        public override string Name { get; }
        public virtual string NameOriginal { get; }
        public override bool IsAccessible => true;
        public override bool IsFilterApplicable => false;
        public override bool IsMaskingVisible => false;
        public override bool IsMenuVisible => false;
        public virtual bool IsLensIconVisible => true;
        public override bool IsFilterChanged => _isChanged;
        public override bool IsFilterEffectsChanged => _isChanged;

        public override bool IsFilterEnabled
        {
            get => _isFilterEnabled;
            set => SetProperty(ref _isFilterEnabled, value);
        }

        public string ParentPanelName => _parentPanelName;

        public override ObservableCollection<IFilterItem> Items { get; } = new ObservableCollection<IFilterItem>();

        protected InstrumentViewModel(
            NavigationToViewEnum mode,
            string parentPanelName,
            IInstrumentCollapser collapser,
            IInstrumentModel model,
            ICommonSettings commonSettings,
            IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper,
            bool isEnabled = true)
            : base(collapser, model, commonSettings, featuresDiscoverabilityHelper)
        {
            _isFilterEnabled = isEnabled;
            _parentPanelName = parentPanelName;

            // FilterType reads the model stored by the base constructor, which has already run at
            // this point. Name is the translated form of the untranslated NameOriginal key.
            NameOriginal = FilterTypeToInstrumentNameConverter.GetInstrumentNameOriginal(FilterType);
            Name = TranslatorExtension.Translate(NameOriginal);
            Mode = mode;
        }

        protected override void ExpandFinished()
        {
            // Navigation is skipped only when in crop mode with the panel collapsed; otherwise
            // this instrument's module is opened.
            if (NavigationManager.Instance.IsNotCropMode() || !IsCollapsed)
            {
                NavigationManager.Instance.NavigateToModuleAsync(Mode);
            }
        }

        protected override async Task FinishCollapseAsync()
        {
            // Collapsing hands navigation back to ProCrop only when this instrument's module is
            // the current one.
            if (NavigationManager.Instance.IsCurrentModule(Mode))
            {
                await NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.ProCrop).FreeContext();
            }
        }

        protected void SetChanged(bool isChanged)
        {
            // Both change properties read this one flag, so both are raised together.
            _isChanged = isChanged;
            RaisePropertyChanged(nameof(IsFilterChanged));
            RaisePropertyChanged(nameof(IsFilterEffectsChanged));
        }

        protected override void CurrentTabChangedExecute()
        {
            // implement in inherited class
        }
        
        private string GetFullFilterName()
        {
            if (string.IsNullOrEmpty(ParentPanelName) || string.IsNullOrEmpty(NameOriginal))
            {
                return string.Empty;
            }

            return ParentPanelName + "_" + NameOriginal;
        }
    }
}
