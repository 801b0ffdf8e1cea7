/*
 * Drives white balance by switching between two color pickers: a raw one bound to the raw develop
 * effect and a jpg one. CheckVisibilityElements chooses between them by IsFilterRaw. Pixel picks
 * from the picker model set temperature and tint on the active picker, and show-picker requests
 * toggle the picker; both happen only while the filter is expanded. Navigation events run on the
 * UI thread, are passed to the active picker, and recompute IsCanChangeMode. For develop filter
 * models, header changes set IsEnabled from the raw Temperature effect.
 */
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Interfaces.Managers;
using Prism.Commands;
using Prism.Events;
using FenteNo.Filters.ViewModels.Base;
using FenteNo.Filters.Models;
using FenteNo.Filters.Models.Filters;
using System;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Core.DataModels.Layers;
using Common.Core.Models.Picker;

namespace FenteNo.Filters.ViewModels;

/// <summary>
/// Represents a white balance model
/// </summary>
public class WhiteBalanceViewModel : BaseFilterItem
{
    private readonly PickerModel _pickerModel;
    private readonly ColorPickerViewModel _rawColorPicker;
    private readonly ColorPickerViewModel _jpgColorPicker;

    private readonly IEventAggregator _eventAggregator;
    private readonly INavigationManager _navigationManager;

    #region Commands

    private DelegateCommand _showPickerCommand;

    #endregion

	#region Public properties

	/// <summary>
	/// Gets or sets color picker model
	/// </summary>
	public ColorPickerViewModel ColorPicker
	{
		get => _colorPicker;
		set => SetProperty(ref _colorPicker, value);
	}

	public override bool IsEnabled 
	{ 
		get => base.IsEnabled;
		set
		{
			base.IsEnabled = value;
			// Raises the notification for this property explicitly after storing the value through
			// the base.
			RaisePropertyChanged(nameof(IsEnabled));
		}
	}

	public bool IsCanChangeMode
	{
		get => _isCanChangeMode;
		set => SetProperty(ref _isCanChangeMode, value);
	}
	#endregion

	#region Commands

	public DelegateCommand ShowPickerCommand =>
        _showPickerCommand ??= new DelegateCommand(OnShowPicker);

	#endregion

	private ColorPickerViewModel _colorPicker;
    private FilterModel _filterModel;
    private bool _isCanChangeMode;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="filterModel"></param>
    /// <param name="pickerModel"></param>
    /// <param name="navigationManager"></param>

    public WhiteBalanceViewModel(FilterModel filterModel, PickerModel pickerModel, INavigationManager navigationManager)
    {
        _navigationManager = navigationManager;
        _filterModel = filterModel;
        _pickerModel = pickerModel;
        _rawColorPicker = new ColorPickerViewModel(filterModel, DefaultLayerInfo.RawLayerInfo, "MIPLRawDevelopEffect");
        _jpgColorPicker = new ColorPickerViewModel(filterModel, DefaultLayerInfo.JpgLayerInfo, "MIPLDevelopCommonEffectID");
        // The jpg picker is the default until CheckVisibilityElements selects by raw state.
        ColorPicker = _jpgColorPicker;

        _eventAggregator = EventContainer.EventInstance.EventAggregator;
        // Prism invokes the handler on the UI thread, so the picker and bound properties are
        // updated there.
        _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleChanged, ThreadOption.UIThread);

        pickerModel.ColorPickerValueChanged += OnColorPickerValueChanged;
        pickerModel.ShowPickerExecuted += OnShowPicker;

        if (filterModel is DevelopFilterModel developFilterModel)
        {
            developFilterModel.HeaderChanged += OnFilterIsRawChanged;
        }
    }

    private void OnFilterIsRawChanged()
    {
	    // When the raw develop effect has no Temperature effect, the control stays enabled.
	    IsEnabled = _filterModel.GetEffect("Temperature", "MIPLRawDevelopEffect")?.IsEnabled ?? true;
    }
    public override void CheckVisibilityElements()
    {
        ColorPicker = _filterModel.IsFilterRaw ? _rawColorPicker : _jpgColorPicker;
    }

    public void OnNavigationToModuleChanged(NavigationToViewEnum view)
    {
     
        // Only the active picker receives navigation; the inactive one is not notified.
        ColorPicker.OnNavigationToModuleChanged(view);
       
        SetIsCanChangeMode();
    }

    public void OnColorPickerValueChanged(TemperatureTint temperatureTint)
    {
        // Picked values are dropped while the filter is collapsed.
        if (_filterModel.IsFilterExpand)
        {
            ColorPicker.SetTemperatureTintFromPixel(temperatureTint);
        }
    }

    private void OnShowPicker()
    {
        if (_filterModel.IsFilterExpand)
        {
            _pickerModel.ToggleShowPicker();
        }
	}
    private void SetIsCanChangeMode()
    {
		// In mask mode the mode cannot be changed; every other navigation state allows it.
		if (_navigationManager.IsInMaskMode())
		{
			IsCanChangeMode = false;
			return;
		}
		IsCanChangeMode = true;
	}
}
