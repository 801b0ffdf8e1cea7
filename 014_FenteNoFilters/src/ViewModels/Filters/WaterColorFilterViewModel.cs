/*
 * Filter panel view model for the watercolor filter that ties masking and navigation to the
 * filter's Amount effect. Event handlers are attached when the panel finishes expanding and
 * detached when collapsing finishes. As a result, the document-load, right-panel view, tab,
 * filter-update and Amount value events act only while the panel is open. Any of the first three
 * events collapses the panel. Filter updates and Amount changes re-run EnableMasking, which either
 * enables masking or navigates to the watercolor view, depending on whether Amount has been
 * changed.
 */
using Common.Core.Interfaces;
using Common.Infrastructure;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Logics;
using Common.Settings;
using Common.UI.ViewModels.BrushSettings;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using System;
using System.Threading.Tasks;
using Common.Core.Document;
using Common.Settings.FeaturesDiscoverability;
using Common.Brush.ViewModels;
using Common.RadialGradient.ViewModels;

namespace FenteNo.Filters.ViewModels.Filters
{
    public class WaterColorFilterViewModel : FilterViewModel
    {
        private readonly IDocumentStateReporter? _documentStateReporter;
        private readonly IRightPanelStateReporter? _rightPanelStateReporter;
        private readonly IToolsFiltersTabStateNotifier? _toolsFiltersTabStateNotifier;
        private readonly EffectModel _amountEffect;
        private readonly FilterModel _model;

        public WaterColorFilterViewModel(FilterModel filterModel, string parentPanelName, PaintBrushSettingsViewModel settingsViewModel, RadialSettingsViewModel radialSettingsViewModel, INavigationManager navigationManager, Common.Core.Interfaces.Instruments.IInstrumentCollapser collapser, BaseBrushSettingsViewModel linearSettingsViewModel, IDocumentStateReporter documentStateReporter, IRightPanelStateReporter rightPanelStateReporter, IToolsFiltersTabStateNotifier toolsFiltersTabStateNotifier, BaseBrushSettingsViewModel horizonSettingsViewModel, IMaskNavigator maskNavigator, ICommonSettings commonSettings, IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper) : base(filterModel, parentPanelName, settingsViewModel, radialSettingsViewModel, navigationManager, collapser, linearSettingsViewModel, horizonSettingsViewModel, maskNavigator, commonSettings, featuresDiscoverabilityHelper)
        {
            _documentStateReporter = documentStateReporter;
            _rightPanelStateReporter = rightPanelStateReporter;
            _toolsFiltersTabStateNotifier = toolsFiltersTabStateNotifier;
            _model = filterModel;
            // The effect is looked up once, by the name "Amount"; its IsValueChanged flag and
            // ValueChanged event drive the masking logic below.
            _amountEffect = _model.GetEffect("Amount");
        }

        protected override void ExpandFinished()
        {
            base.ExpandFinished();
            // Runs at expansion before the handlers are attached, so the current Amount state is
            // applied straight away.
            EnableMasking();
            _documentStateReporter.NewLoadStarted += OnDocumentLoadStarted;
            _rightPanelStateReporter.CurrentViewChanged += OnCurrentViewChanged;
            _toolsFiltersTabStateNotifier.TabChanged += OnTabStateChanged;
            _model.FilterUpdated += OnFilterUpdated;
            _amountEffect.ValueChanged += OnEffectValueChanged;
        }

        protected override async void DeleteCommandExecute()
        {
            base.DeleteCommandExecute();
            // After the base delete runs, navigation returns to Layers.
            await NavigationManager.NavigateToModuleAsync(NavigationToViewEnum.Layers);
        }

        protected override Task FinishCollapseAsync()
        {
            // Mirrors the subscriptions made in ExpandFinished; each handler is removed before the
            // base collapse runs.
            _documentStateReporter.NewLoadStarted -= OnDocumentLoadStarted;
            _rightPanelStateReporter.CurrentViewChanged -= OnCurrentViewChanged;
            _toolsFiltersTabStateNotifier.TabChanged -= OnTabStateChanged;
            _model.FilterUpdated -= OnFilterUpdated;
            _amountEffect.ValueChanged -= OnEffectValueChanged;

            return base.FinishCollapseAsync();
        }

        protected override void EnableMasking()
        {
            // Does nothing while collapsed or during a reset, so events arriving in those states
            // leave masking alone.
            if (!IsCollapsed && !IsResetInProgress)
            {
                // When Amount has changed, masking is turned on only while Layers or the
                // watercolor view is current, and the mask is then hidden with
                // ShowHideMask(false).
                if (_amountEffect.IsValueChanged)
                {
                    if (NavigationManager.IsCurrentModule(NavigationToViewEnum.Layers) ||
                        NavigationManager.IsCurrentModule(NavigationToViewEnum.WaterColor))
                    {
                        base.EnableMasking();
                        _model.ShowHideMask(false);
                    }
                }
                else if (!NavigationManager.IsCurrentModule(NavigationToViewEnum.Layers) && !string.IsNullOrEmpty(_model.EditId))
                {
                    // Reached when Amount is unchanged, Layers is not current and EditId is
                    // non-empty: the panel navigates to the watercolor view without awaiting it
                    // and hides the mask.
                    NavigationManager.NavigateToModuleAsync(NavigationToViewEnum.WaterColor);
                    _model.ShowHideMask(false);
                }
            }
        }

        private void OnCurrentViewChanged(IView view)
        {
            // Collapsing detaches all handlers through FinishCollapseAsync; the task is handed to
            // DontAwaitLogError rather than awaited.
            CollapseAsync().DontAwaitLogError();
        }

        private void OnDocumentLoadStarted(Task<IImageDocument> task)
        {
            CollapseAsync().DontAwaitLogError();
        }

        private void OnTabStateChanged()
        {
            CollapseAsync().DontAwaitLogError();
        }

        private void OnEffectValueChanged()
        {
            EnableMasking();
        }

        private void OnFilterUpdated()
        {
            EnableMasking();
        }
    }
}
