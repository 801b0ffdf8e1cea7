/*
 * Controls a blur filter whose radio-button blur type decides whether an on-image center button
 * applies; it applies for types 2 (twisted) and 3 (tilt-shift). GetFilterItems creates that
 * button, and SetDTO dereferences it. Each DTO set enables or unchecks the button according to the
 * type and publishes either a center-point or tilt-shift event. Starting a type change in the edit
 * modules records a history action that checks the button.
 */
using Common.Core.Interfaces.Filters;
using Common.Core.Models.History;
using Common.Filters.Events;
using Common.Filters.Events.FiltersEvents;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Logics;
using Prism.Events;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.Models.Effects;
using FenteNo.Filters.ViewModels;
using BravoRix.Filters.ViewModels.Buttons;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BravoRix.Filters.Models.Filters;

public class BlurFilterModel : FilterModel
{
    private readonly IImageOperationManager _imageOperationManager;
    private readonly RadioButtonModel _blurType;
    private readonly IEventAggregator _eventAggregator;
    private PlaceBlurCenterViewModel _button;
    /// <summary>
    /// Last twisted-blur center seen, used so the center event fires only when the point moves.
    /// </summary>
    private double _x;
    private double _y;

    private const int _twistedBlurTypeValue = 2;
    private const int _tiltShiftBlurTypeValue = 3;

    public BlurFilterModel(
        IFilterDTO filter,
        IEffectsFactory effectsFactory,
        IEditsManager editsManager,
        IMaskManager maskManager,
        IFiltersAvailabilityProvider filtersAvailabilityProvider,
        IEventAggregator eventAggregator,
        IImageOperationManager imageOperationManager,
        IDescriptionInfoProvider descriptionInfoProvider
       )
       : base(
             filter,
             effectsFactory,
             editsManager,
             maskManager,
             filtersAvailabilityProvider,
             eventAggregator,
             descriptionInfoProvider)
    {
        _imageOperationManager = imageOperationManager;

        _blurType = GetEffect("BlurType") as RadioButtonModel;
        _blurType.StartUpdateValue += OnStartUpdateValue;
        _blurType.ValueChanged += OnBlurTypeValueChanged;
        _eventAggregator = eventAggregator;
    }

    protected override void SetDTO(IFilterDTO filter)
    {
        base.SetDTO(filter);
        // The button is usable only for the twisted and tilt-shift types.
        _button.IsEnabled = _blurType.Value == _twistedBlurTypeValue || _blurType.Value == _tiltShiftBlurTypeValue;

        if (_blurType.Value == 0 || _blurType.Value == 1)
        {
            _button.UncheckWithoutHistory();
        }

        var parameters = new FilterChangedParameters(this);

        if (_blurType.Value == _twistedBlurTypeValue)
        {
            double x = filter.GetEffect("X").Value;
            double y = filter.GetEffect("Y").Value;

            // Example: with a stored point of (0.5, 0.5) and a new DTO X of 0.6, the event is
            // published and the new point is stored. Both values start at 0.
            if (_x != x || _y != y)
            {
                _eventAggregator.GetEvent<BlurCenterPointChanged>().Publish(parameters);
            }

            _x = x;
            _y = y;
        }
        else if (_blurType.Value == _tiltShiftBlurTypeValue)
        {
            // Published on every DTO set, with no change check.
            _eventAggregator.GetEvent<TiltShiftChanged>().Publish(parameters);
        }
    }

    public override List<IFilterItem> GetFilterItems()
    {
        List<IFilterItem> filterItems = base.GetFilterItems();

        _button = new PlaceBlurCenterViewModel(this, _eventAggregator);

        filterItems.Add(_button);
        filterItems.Add(new MarginItemViewModel(MarginItemsEnum.TwistedOrTiltShiftBlurCenterButton));

        return filterItems;
    }

    public override void OnDeleted()
    {
        base.OnDeleted();
        // Null-conditional because the button exists only after GetFilterItems.
        _button?.Uncheck();
    }

    private void OnStartUpdateValue()
    {
        // Only the Edit and LabEditor modules record the action. It is built from two delegates:
        // one checks the button and navigates to its mode, the other does nothing.
        NavigationToViewEnum navigationToViewEnum = NavigationManager.Instance.GetCurrentModule();
        Func<Task> action = () => { _button.CheckAndNavigateToMode(); return Task.CompletedTask; };
        Func<Task> undoRedoAction = () => { return Task.CompletedTask; };
        if (navigationToViewEnum == NavigationToViewEnum.Edit || navigationToViewEnum == NavigationToViewEnum.LabEditor)
        {
            _imageOperationManager.RecordAction(undoRedoAction, action, null);
        }
    }

    private void OnBlurTypeValueChanged()
    {
        // Any blur type change unchecks the button.
        _button?.UncheckWithoutHistory();
    }
}
