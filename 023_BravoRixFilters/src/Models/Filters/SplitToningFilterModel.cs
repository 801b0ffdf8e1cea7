/*
 * Builds a split toning filter whose hue and saturation sliders are linked. CreateSliderViewModel
 * routes each slider by parameter name. The highlights and shadows hue sliders get dynamic colour
 * sliders, and the matching saturation sliders get dependent colour sliders. Balance gets its own
 * slider type, and anything else falls to the base factory. Each hue slider's ColorChanged handler
 * copies its colour into the stored saturation slider of the same tone range, so the two sliders
 * must both have been created before a hue change arrives.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.ImageProcessing.Layers;
using Prism.Events;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels.Base;
using FenteNo.Filters.ViewModels.BaseEffects;
using FenteNo.Filters.ViewModels.Sliders;
using System.Collections.Generic;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.ViewModels;
using System.Windows.Media;

namespace BravoRix.Filters.Models.Filters;

public class SplitToningFilterModel : FilterModel
{
    /// <summary>
    /// Parameter names recognised by CreateSliderViewModel. A slider with any other ParamName gets
    /// the base slider view model.
    /// </summary>
    private const string _highlightsHue = "HighlightsHue";
    private const string _highlightsSaturation = "HighlightsSaturation";
    private const string _shadowsHue = "ShadowsHue";
    private const string _shadowsSaturation = "ShadowsSaturation";
    private const string _balance = "Balance";


    /// <summary>
    /// Hue sliders are stored so their ColorChanged handlers stay attached. Saturation sliders are
    /// stored so those handlers can reach them.
    /// </summary>
    private DynamicColorSliderViewModel _effectHighlightsHue;
    private DependentColorSliderViewModel _effectHighlightsSaturation;
    private DynamicColorSliderViewModel _effectShadowsHue;
    private DependentColorSliderViewModel _effectShadowsSaturation;

    public SplitToningFilterModel(IFilterDTO filter, IEffectsFactory effectsFactory, IEditsManager editsManager,
        IMaskManager maskManager, IFiltersAvailabilityProvider filtersAvailabilityProvider,
        IEventAggregator eventAggregator,
        IDescriptionInfoProvider descriptionInfoProvider) :
        base(filter, effectsFactory, editsManager, maskManager, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
    {
    }

    public override SliderViewModel CreateSliderViewModel(ISliderEffectModel slider, LayerInfo layerInfo)
    {
        switch (slider.ParamName)
        {
            case _highlightsHue:
                _effectHighlightsHue = CreateDynamicColorSlider(slider);
                // The handler writes to _effectHighlightsSaturation without a null check, so that
                // slider must be created before this one raises ColorChanged.
                _effectHighlightsHue.ColorChanged += OnHighlightsHueColorChanged;
                return _effectHighlightsHue;
            case _highlightsSaturation:
                _effectHighlightsSaturation = CreateDependentColorSlider(slider);
                return _effectHighlightsSaturation;
            case _shadowsHue:
                _effectShadowsHue = CreateDynamicColorSlider(slider);
                // Same rule for shadows: _effectShadowsSaturation must exist before this slider
                // raises ColorChanged.
                _effectShadowsHue.ColorChanged += OnShadowsHueColorChanged;
                return _effectShadowsHue;
            case _shadowsSaturation:
                _effectShadowsSaturation = CreateDependentColorSlider(slider);
                return _effectShadowsSaturation;
            case _balance:
                // The balance slider is built fresh and not stored, because no handler refers to
                // it.
                return CreateBalanceSlider(slider);
            default:
                return base.CreateSliderViewModel(slider, layerInfo);
        }
    }

    /// <summary>
    /// Adds nothing to the base list; slider customisation happens in CreateSliderViewModel
    /// instead.
    /// </summary>
    public override List<IFilterItem> GetFilterItems()
    {
        return base.GetFilterItems();
    }

    private static BalanceSliderViewModel CreateBalanceSlider(ISliderEffectModel effect)
    {
        return new BalanceSliderViewModel(effect, _balance);
    }

    private static DynamicColorSliderViewModel CreateDynamicColorSlider(ISliderEffectModel effect)
    {
        return new DynamicColorSliderViewModel(effect);
    }

    private static DependentColorSliderViewModel CreateDependentColorSlider(ISliderEffectModel effect)
    {
        return new DependentColorSliderViewModel(effect);
    }

    /// <summary>
    /// Sets the highlights saturation slider's Color to the new hue colour. For example, moving the
    /// highlights hue to orange gives that slider an orange Color.
    /// </summary>
    private void OnHighlightsHueColorChanged(Color color)
    {
        _effectHighlightsSaturation.Color = color;
    }

    /// <summary>
    /// Does the same for the shadows pair: the shadows hue colour becomes the shadows saturation
    /// slider's Color.
    /// </summary>
    private void OnShadowsHueColorChanged(Color color)
    {
        _effectShadowsSaturation.Color = color;
    }
}
