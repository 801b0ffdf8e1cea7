/*
 * Turns the layout description for the current filter type into the flat list of filter item view
 * models the panel shows. GetFilterItems walks the layout groups, puts margin items into each
 * group's child lists and between them, and picks one of three group shapes. CreateFilterItems and
 * the CreateItems overloads map each layout item to a view model by its runtime type, and recurse
 * into tabs, light tabs and switches through CreateFilterItems again. The injected services are
 * only handed on to the view models that need them.
 */
namespace TalleLin.Core.Filters.Factories;

using System.Collections.Generic;
using System.Linq;
using Common.Core.Models.Instruments;
using Common.Core.Models.Picker;
using Common.Filters.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics.Loggers;
using Prism.Events;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.Models.Effects;
using FenteNo.Filters.ViewModels;
using FenteNo.Filters.ViewModels.BaseEffects;
using BravoRix.Filters.ViewModels;
using Core.Effects.EffectsLayout.DataModels;
using Core.Effects.EffectsLayout.DataModels.LayoutItems;
using Common.Core.DataModels.Layers;
using FenteNo.Filters;
using Common.Infrastructure.ApplicationEnvironment;

public class L5FilterItemsFactory : FilterItemsFactoryBase
{
    /// <summary>
    /// Supplies the filter type, the effect and optional-data lookups, and the name passed to
    /// expandable items. Most of the built view models are also bound to it.
    /// </summary>
    private readonly FilterModel _filterModel;
    private readonly EffectsLayoutInfo _layoutInfo;
    private readonly IDialogCreator _dialogCreator;
    private readonly IImageComposerStorage _composerStorage;
    private readonly IPathsProvider _pathsProvider;
    private readonly IHistogramManager _histogramManager;
    private readonly PickerModel _pickerModel;
    private readonly IEventAggregator _eventAggregator;
    private readonly INavigationManager _navigationManager;

    public L5FilterItemsFactory(FilterModel filterModel,
                                EffectsLayoutInfo layoutInfo,
                                IDialogCreator dialogCreator,
                                IImageComposerStorage composerStorage,
                                IPathsProvider pathsProvider,
                                INavigationManager navigationManager,
                                IHistogramManager histogramManager,
                                PickerModel pickerModel,
                                IEventAggregator eventAggregator)
        : base(filterModel)
    {
        _filterModel = filterModel;
        _layoutInfo = layoutInfo;
        _dialogCreator = dialogCreator;
        _composerStorage = composerStorage;
        _pathsProvider = pathsProvider;
        _histogramManager = histogramManager;
        _pickerModel = pickerModel;
        _eventAggregator = eventAggregator;
        _navigationManager = navigationManager;
    }

    public override List<IFilterItem> GetFilterItems()
    {
        var result = new List<IFilterItem>();
        var filterType = _filterModel.FilterType;

        // When the layout has no entry for this filter type, a warning is logged and an empty
        // group list is used. The result then holds only the trailing extra-large margin.
        if (!_layoutInfo.EffectsLayout.TryGetValue(filterType, out var expandableGroups))
        {
            expandableGroups = new();
            Log.Warning($"Can't find filter info for {filterType}");
        }

        foreach (var group in expandableGroups)
        {
            // Medium margin items go through Intersperse within each child list, and single-item
            // big-margin lists go through it across the lists. SelectMany then flattens everything
            // into one layout item list. If Children is null, the null-conditional makes items
            // null and the group is skipped.
            var items = group.Children?.Select(list => list.Intersperse<LayoutItem>(new MarginLayoutItem(MarginItemsEnum.MarginMedium)))
                .Intersperse(new MarginLayoutItem(MarginItemsEnum.MarginBig).ToSingleItemList()).SelectMany(list => list).ToList();

            if (items != null)
            {
                // isFirst is computed as !result.Any(), so it is true only while nothing has been
                // added yet. That keeps the first group from getting a leading separator or
                // margin.
                if (!group.IsExpandable)
                {
                    result.AddRange(CreateNonExpandableFilterItem(items, group.Title, group.IsAddSeparator, !result.Any()));
                }
                else if (group.ExpandableChild == null)
                {
                    // An expandable group without an ExpandableChild becomes one collapsible view
                    // model that wraps all its items. No separator is added for it.
                    result.Add(CreateExpandableFilterItem(items, group.Title, _filterModel.NameOriginal, group.IsExpanded, !result.Any()));
                }
                else
                {
                    // An expandable group with an ExpandableChild becomes a title, then a
                    // separator or margin, then a slider-style expandable item whose header is
                    // built from that child.
                    result.AddRange(CreateExpandableElementFilterItem(group.ExpandableChild, items, group.Title, group.IsAddSeparator, _filterModel.NameOriginal, group.IsExpanded, !result.Any()));
                }
            }
        }

        // Every list ends with an extra-large margin, even when there are no groups.
        result.Add(CreateItems(new MarginLayoutItem(MarginItemsEnum.MarginXXLarge)));

        return result;
    }

    private IEnumerable<IFilterItem> CreateNonExpandableFilterItem(List<LayoutItem> uiElements,
                                                                   string title,
                                                                   bool isAddSeparator,
                                                                   bool isFirst)
    {
        List<IFilterItem> result = new();

        // A null or empty title skips both the header and its separator.
        if (!string.IsNullOrEmpty(title))
        {
            AddTitle(title, isAddSeparator, isFirst, result);
        }

        result.AddRange(CreateFilterItems(uiElements));

        return result;
    }

    private IFilterItem CreateExpandableFilterItem(List<LayoutItem> uiElements,
                                                   string? title,
                                                   string? parentFilterNameOriginal,
                                                   bool isExpanded,
                                                   bool isFirst)
    {

        // The content is deferred, because SelectMany builds child view models only when the
        // sequence is enumerated. Each enumeration builds new instances.
        var expandableContent = CreateFilterItems(uiElements);
        var filterItemViewModel = new ExpandableFilterItemViewModel(expandableContent, title, parentFilterNameOriginal, isExpanded, isFirst);

        return filterItemViewModel;
    }

    private IEnumerable<IFilterItem> CreateExpandableElementFilterItem(LayoutItem expandableChild,
                                                                       List<LayoutItem> uiElements,
                                                                       string? title,
                                                                       bool isAddSeparator,
                                                                       string? parentFilterNameOriginal,
                                                                       bool isExpanded,
                                                                       bool isFirst)
    {
        List<IFilterItem> result = new();

        if (!string.IsNullOrEmpty(title))
        {
            AddTitle(title, isAddSeparator, isFirst, result);
        }

        // The medium margin is added only for a group that is not first and has no separator. If
        // isAddSeparator is true but the title is empty, the group gets neither a separator nor a
        // margin, because separators come only from AddTitle.
        if (!isFirst && !isAddSeparator)
        {
            result.Add(new MarginItemViewModel(MarginItemsEnum.MarginMedium));
        }

        // For an Effect child, FirstOrDefault takes the raw-layer item, since that overload yields
        // raw first. It can be null when CreateItem returns null or the child type matches no
        // case.
        result.Add(new ExpandableSliderFilterItemViewModel(
            CreateItems(expandableChild).FirstOrDefault(),
            CreateFilterItems(uiElements),
            title,
            parentFilterNameOriginal,
            isExpanded,
            isFirst));

        return result;
    }

    private static void AddTitle(string title, bool isAddSeparator, bool isFirst, List<IFilterItem> list)
    {
        // The separator goes only between groups, never above the first one. With plain bools the
        // & here gives the same result as &&.
        if (!isFirst & isAddSeparator)
        {
            list.Add(Separator);
        }

        list.Add(new GroupHeaderViewModel(title));
    }

    /// <summary>
    /// Each effect yields two items, both keyed by the same parameter name. The raw-layer item uses
    /// NameRaw and the JPG-layer item uses Name. The dispatcher passes the results through
    /// WhereNotNull.
    /// </summary>
    private IEnumerable<IFilterItem> CreateItems(Effect effect)
    {
        var parameterName = effect.ParameterName;
        yield return CreateItem(GetEffectModel(parameterName, effect.NameRaw), DefaultLayerInfo.RawLayerInfo);
        yield return CreateItem(GetEffectModel(parameterName, effect.Name), DefaultLayerInfo.JpgLayerInfo);
    }

    private IFilterItem? CreateItems(LightTabs tabs)
    {
        // Each light tab group becomes a LightViewModel. Its button is bound to the group's effect
        // and its children are built recursively.
        var items = tabs.TabGroups.Select(CreateLightViewModel).ToList();

        var lightTabViewModel = new LightTabViewModel(_filterModel, items, _navigationManager, _eventAggregator);

        return lightTabViewModel;
    }

    private IFilterItem? CreateItems(Tabs tabs)
    {
        // Each tab group's children are built recursively into a TabViewModel, which keeps the
        // group's title, color, icon and default selection.
        var items = tabs.TabGroups.Select(CreateTabViewModel).ToList();
        var tabGroupViewModel = new TabGroupViewModel(items);

        return tabGroupViewModel;
    }

    private IFilterItem? CreateItems(PopUpTabs tabs)
    {
        var items = tabs.TabGroups.Select(CreateTabViewModel).ToList();

        var tabGroupViewModel = new PopupTabGroupViewModel(items);

        return tabGroupViewModel;
    }

    private IFilterItem? CreateItems(Curves curves)
    {
        // Each child effect is mapped to its List<float> optional data by parameter name. The
        // Select is deferred, so the lookups run when CurvesViewModel enumerates the sequence.
        var effects = curves.Children.Select(GetOptionalData);

        var curvesViewModel = new CurvesViewModel(_histogramManager, effects, _composerStorage);

        return curvesViewModel;
    }

    private IFilterItem CreateItems(WhiteBalance whiteBalance, PickerModel pickerModel)
    {
        // The view model is built from the filter model, the picker model passed in and the
        // navigation manager.
        var whiteBalanceViewModel = new WhiteBalanceViewModel(_filterModel, pickerModel, _navigationManager);

        return whiteBalanceViewModel;
    }

    private IFilterItem CreateItems(PresetsComboBox whiteBalance)
    {
        var presetViewModel = new PresetsComboboxViewModel(_filterModel);

        return presetViewModel;
    }

    private IFilterItem CreateItems(CameraProfile cameraProfile)
    {
        var loaderViewModel = new ProfileLoaderViewModel(_filterModel, _dialogCreator, _composerStorage, _pathsProvider);

        return loaderViewModel;
    }

    /// <summary>
    /// Serves LayerBlendMode layout items, which are matched without taking any data from the item.
    /// </summary>
    private IFilterItem CreateItems()
    {
        var layerBlendModeFilterViewModel = new FilterBlendModeViewModel(_filterModel);

        return layerBlendModeFilterViewModel;
    }

    private static IFilterItem CreateItems(MarginLayoutItem marginItem)
    {
        // Used both for margins from the layout and for the trailing margin that GetFilterItems
        // appends. The item's VerticalOffset becomes the margin size.
        return new MarginItemViewModel(marginItem.VerticalOffset);
    }

    private static IFilterItem CreateItems(Label labelItem)
    {
        var labelViewModel = new FilterLabelViewModel(labelItem.Title);

        return labelViewModel;
    }

    private OptionalDataModel<List<float>> GetOptionalData(Effect x)
    {
        // Optional data is looked up by parameter name only. The effect's names are not used.
        return _filterModel.GetOptionalData<List<float>>(x.ParameterName);
    }

    private TabViewModel CreateTabViewModel(TabGroup tabGroup)
    {
        var filterItems = this.CreateFilterItems(tabGroup.Children);
        var tabViewModel = new TabViewModel(tabGroup.Title, tabGroup.Color, tabGroup.IconName, filterItems, tabGroup.SelectedByDefault);

        return tabViewModel;
    }

    private LightViewModel CreateLightViewModel(LightTabGroup tabGroup)
    {
        var filterItems = this.CreateFilterItems(tabGroup.Children);
        var lightViewModel = new FenteNo.Filters.ViewModels.Buttons.LightButtonViewModel(GetEffectModel(tabGroup.Parameter, tabGroup.Effect));

        var lightTabViewModel = new LightViewModel(_filterModel, lightViewModel, filterItems);

        return lightTabViewModel;
    }

    private IFilterItem CreateItems(ItemsEnablingSwitch itemsSwitch)
    {
        var children = CreateFilterItems(itemsSwitch.Children);

        // The switch is bound to the effect found by ParameterName and Name, and its child items
        // are built recursively.
        var itemsEnablingSwitchViewModel = new ItemsEnablingSwitchViewModel(_filterModel, itemsSwitch.Title, this.GetEffectModel(itemsSwitch.ParameterName, itemsSwitch.Name), children);

        return itemsEnablingSwitchViewModel;
    }

    private IEnumerable<IFilterItem> CreateFilterItems(List<LayoutItem> uiElements)
    {
        // SelectMany over the per-item sequences keeps layout order, and each layout item can
        // expand to zero, one or several view models.
        return uiElements.SelectMany(CreateItems);
    }

        private EffectModel GetEffectModel(string parameterName, string effectEffectNameRaw)
        {
            // Effect lookups for Effect items, light buttons, and switches all go through the
            // filter model's GetEffect with a parameter name and an effect name.
            return _filterModel.GetEffect(parameterName, effectEffectNameRaw);
        }

        private IEnumerable<IFilterItem> CreateItems(LayoutItem element)
        {
            // Separator items are handled before the switch and return the base class's Separator.
            // Any layout type not listed below returns an empty sequence, so it is dropped
            // silently rather than failing.
            if (element is TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems.Separator) return FenteNo.Filters.Models.FilterItemsFactoryBase.Separator.AsEnumerable();
            return element switch
            {
                TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems.Label e => CreateItems(e).AsEnumerable(),
                TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems.Effect e => this.CreateItems(e).WhereNotNull(),
                TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems.Tabs e => this.CreateItems(e).AsEnumerable(),
                TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems.LightTabs e => this.CreateItems(e).AsEnumerable(),
                TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems.Curves e => this.CreateItems(e).AsEnumerable(),
                TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems.WhiteBalance e => this.CreateItems(e, _pickerModel).AsEnumerable(),
                TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems.PresetsComboBox e => this.CreateItems(e).AsEnumerable(),
                TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems.CameraProfile e => this.CreateItems(e).AsEnumerable(),
                TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems.PopUpTabs e => this.CreateItems(e).AsEnumerable(),
                TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems.LayerBlendMode => this.CreateItems().AsEnumerable(),
                TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems.MarginLayoutItem e => CreateItems(e).AsEnumerable(),
                TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems.ItemsEnablingSwitch e => this.CreateItems(e).AsEnumerable(),
                _ => Enumerable.Empty<FenteNo.Filters.ViewModels.Base.BaseFilterItem>()
            };
        }
}
