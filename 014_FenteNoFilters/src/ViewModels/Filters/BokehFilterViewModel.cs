/*
 * Specializes the shared filter view model for a bokeh filter. It looks up the "Amount" effect
 * from the filter model once, at construction, and listens to that effect's value changes only
 * between expand and collapse. Deleting runs the base deletion and then navigates back to the edit
 * view. Refining the mask makes this instance the collapser's current masking instrument and then
 * opens the right panel's refine-mask tab.
 */
using System;
using System.Threading.Tasks;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Logics.Special;
using Common.Settings;
using Common.UI.ViewModels.BrushSettings;
using ImageProcessing;
using FenteNo.Filters.Models;
using Common.Core.Document;
using Common.Settings.FeaturesDiscoverability;
using Common.Brush.ViewModels;
using Common.RadialGradient.ViewModels;

namespace FenteNo.Filters.ViewModels.Filters;

public class BokehFilterViewModel : FilterViewModel
{
    /// <summary>
    /// Effect object that the expand and collapse overrides subscribe to and unsubscribe from; it
    /// is never reassigned after construction.
    /// </summary>
    private readonly EffectModel _amountEffect;
    private readonly FilterModel _model;

    private readonly Common.Core.Interfaces.Instruments.IInstrumentCollapser _collapser;
    private readonly IDocumentStateReporter _documentStateReporter;
    private readonly IRightPanelNavigationModel _rightPanelStateReporter;
    private readonly IToolsFiltersTabStateNotifier _toolsFiltersTabStateNotifier;

    public override bool IsRefineMaskAvailable => true;

    public BokehFilterViewModel(
        FilterModel filterModel,
        string parentPanelName,
        PaintBrushSettingsViewModel settingsViewModel,
        RadialSettingsViewModel radialSettingsViewModel,
        INavigationManager navigationManager,
        Common.Core.Interfaces.Instruments.IInstrumentCollapser collapser,
        BaseBrushSettingsViewModel linearSettingsViewModel,
        IDocumentStateReporter documentStateReporter,
        IRightPanelNavigationModel rightPanelStateReporter,
        IToolsFiltersTabStateNotifier toolsFiltersTabStateNotifier,
        BaseBrushSettingsViewModel horizonSettingsViewModel,
        IMaskNavigator maskNavigator,
        ICommonSettings commonSettings,
        IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper) :

        base(filterModel,
            parentPanelName,
            settingsViewModel,
            radialSettingsViewModel,
            navigationManager,
            collapser,
            linearSettingsViewModel,
            horizonSettingsViewModel,
            maskNavigator,
            commonSettings,
            featuresDiscoverabilityHelper)
    {
        _collapser = collapser;
        _documentStateReporter = documentStateReporter;
        _rightPanelStateReporter = rightPanelStateReporter;
        _toolsFiltersTabStateNotifier = toolsFiltersTabStateNotifier;
        _model = filterModel;
        // Resolved once here so the subscription in ExpandFinished and the removal in
        // FinishCollapseAsync act on the same effect object. Two expands without a collapse
        // between them would add the handler twice.
        _amountEffect = _model.GetEffect("Amount");
    }

    protected override void ExpandFinished()
    {
        base.ExpandFinished();
        // Subscribing after the base expand completes, not in the constructor, ties the listener
        // to the expanded state.
        _amountEffect.ValueChanged += OnEffectValueChanged;
    }

    protected override async void DeleteCommandExecute()
    {
        base.DeleteCommandExecute();
        // The base deletion has already returned when this runs, so navigation to the edit view
        // always follows it.
        await NavigationManager.NavigateToModuleAsync(NavigationToViewEnum.EditView);
    }

    protected override void RefineMaskCommandExecute()
    {
        // Replaces the base behaviour without calling it: this instance becomes the collapser's
        // current masking instrument before the right panel switches to the refine-mask tab, in
        // that order.
        _collapser.SetCurrentMaskingInstrument(this);
        _rightPanelStateReporter.NavigateToRefineMaskTab();
    }

    protected override Task FinishCollapseAsync()
    {
        // Removed before the base collapse starts, so value changes no longer reach the handler
        // while collapsing or afterwards.
        _amountEffect.ValueChanged -= OnEffectValueChanged;
        return base.FinishCollapseAsync();
    }

    private void OnEffectValueChanged()
    {
    }
}
