/*
 * Presents one slider-style effect parameter of an `ISliderEffectModel` to the view. The
 * constructor subscribes to the model's value, UI-value, model-value and enabled events, and each
 * handler re-raises the matching property change so bindings refresh. Lazily created commands
 * carry values from the view into the model along three paths: live preview, commit, and reset to
 * default. The commit path snaps near-default values to the exact default, clears the Alt overlay
 * state, pushes the value, and then notifies listeners. `_altKeyPressed` and
 * `_currentOverlayPixelsType` are shared by the Alt commands, the preview command and the commit
 * path.
 */
using System;
using CyraTo;
using Prism.Commands;
using FenteNo.Filters.ViewModels.Base;
using System.Windows;
using System.Windows.Input;
using Common.Filters.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Prism.Events;

namespace FenteNo.Filters.ViewModels.BaseEffects
{
  [System.Diagnostics.DebuggerDisplay("Caption = {Caption}, ValueUI = {ValueUI}")]
  public class BaseEffectViewModel : BaseFilterItem
  {
    /// <summary>
    /// Values closer than 0.0001 count as equal. For example, with a default of 0, an update of
    /// 0.00004 is snapped to 0.
    /// </summary>
    protected readonly double _tolerance = 0.0001;

    /// <summary>
    /// Set by the first Alt-down while the left mouse button is held, so repeated key-down events
    /// do nothing. Cleared by Alt-up and by every value applied through UpdateValue.
    /// </summary>
    protected bool _altKeyPressed;
    /// <summary>
    /// Overlay mode passed to every preview from this class. It is opFull except while Alt is held
    /// on the Highlights, Whites, Blacks or Shadows parameters, so a drag preview keeps the Alt
    /// overlay.
    /// </summary>
    protected OverlayPixelsTypeEnum _currentOverlayPixelsType;
    /// <summary>
    /// Backing fields for the command properties below. Each is created on first read unless a
    /// subclass assigns one through the protected setter.
    /// </summary>
    protected DelegateCommand<double?> _previewUpdateValueCommand;
    protected DelegateCommand<double?> _setDefaultValueCommand;
    protected DelegateCommand<double?> _updateValueCommand;
    protected DelegateCommand<double?> _updatePreviewValueCommand;
    protected DelegateCommand<double?> _setValueUICommand;
    protected DelegateCommand<double?> _setValueModelCommand;
    protected DelegateCommand<double?> _altDownCommand;
    protected DelegateCommand<double?> _altUpCommand;
    protected DelegateCommand<double?> _writeLogCommand;
    private bool isEnabled = true;

    /// <summary>
    /// Event subscriptions must be in place before bindings read the properties; otherwise
    /// model-side changes would not reach the view. IsEnabled is seeded from the model because the
    /// enabled event only reports later changes.
    /// </summary>
    protected BaseEffectViewModel(ISliderEffectModel model)
    {
      Model = model;
      Model.ValueChanged += OnModelValueChanged;
      Model.ValueUIChanged += OnValueUIChanged;
      Model.ValueModelChanged += OnValueModelChanged;
      Model.IsEnabledChanged += OnIsEnabledChanged;

      IsEnabled = Model.IsEnabled;
    }

    void OnIsEnabledChanged(bool isEnabled)
    {
      IsEnabled = isEnabled;
    }

    public override string GetParamName()
    {
      return Model.ParamName;
    }

    public ISliderEffectModel Model { get; }

    public string Caption => Model.Name;

    /// <summary>
    /// Translated again on every read rather than cached.
    /// </summary>
    public string LocalizedCaption => Common.Localizer.Helpers.TranslatorExtension.Translate(Caption);
    public double Minimum => Model.MinValue;
    public double Maximum => Model.MaxValue;
    /// <summary>
    /// Midpoint of the range; for Minimum -100 and Maximum 100 this gives 0.
    /// </summary>
    public double Medium => (Minimum + Maximum) / 2;
    public double Default => Model.DefaultValue;
    public double ValueUI => Model.ValueUI;
    public double ValueModel => Model.ValueModel;

    public System.Windows.Media.Brush SliderBackground => Model.SliderBackground;

    public System.Windows.Media.Brush SliderBackgroundHover => Model.SliderBackgroundHover;
    public bool IsValueChanged => Model.IsValueChanged;

    /// <summary>
    /// Kept in a local field and synced through the model's IsEnabledChanged event. SetProperty
    /// raises PropertyChanged only when the value actually differs.
    /// </summary>
    public override bool IsEnabled
    {
      get { return isEnabled; }
      set { SetProperty(ref isEnabled, value); }
    }
    /// <summary>
    /// A binding write goes through UpdateValueCommandExecute, so it gets the same logging, default
    /// snapping and notifications as the command. Subclass overrides of that method change this
    /// setter as well.
    /// </summary>
    public double Value
    {
      get => Model.Value;
      set
      {
        UpdateValueCommandExecute(value);
      }
    }

    /// <summary>
    /// A gradient slider background disables the selection-range display.
    /// </summary>
    public virtual bool IsSelectionRangeEnabled => !Model.IsBackgroundGradient;

    /// <summary>
    /// Raised by UpdateValue for both committed and preview updates, before the Value property
    /// notification.
    /// </summary>
    public event Action ValueApplied;

    /// <summary>
    /// Replacing a command through the protected setter raises PropertyChanged, so controls already
    /// bound to the old instance switch to the new one.
    /// </summary>
    public virtual DelegateCommand<double?> PreviewUpdateValueCommand
    {
      get
      {
        if (_previewUpdateValueCommand == null)
        {
          _previewUpdateValueCommand = new DelegateCommand<double?>(PreviewUpdateValueCommandExecute);
        }
        return _previewUpdateValueCommand;
      }
      protected set
      {
        _previewUpdateValueCommand = value;
        RaisePropertyChanged(nameof(PreviewUpdateValueCommand));
      }
    }
    public virtual DelegateCommand<double?> SetValueUICommand
    {
      get
      {
        if (_setValueUICommand == null)
        {
          _setValueUICommand = new DelegateCommand<double?>(SetValueUICommandExecute);
        }
        return _setValueUICommand;
      }
      protected set
      {
        _setValueUICommand = value;
        RaisePropertyChanged(nameof(SetValueUICommand));
      }
    }

    public virtual DelegateCommand<double?> SetValueModelCommand
    {
      get
      {
        if (_setValueModelCommand == null)
        {
          _setValueModelCommand = new DelegateCommand<double?>(SetValueModelCommandExecute);
        }
        return _setValueModelCommand;
      }
      protected set
      {
        _setValueModelCommand = value;
        RaisePropertyChanged(nameof(SetValueModelCommand));
      }
    }
    public virtual DelegateCommand<double?> UpdateValueCommand
    {
      get
      {
        if (_updateValueCommand == null)
        {
          _updateValueCommand = new DelegateCommand<double?>(UpdateValueCommandExecute);
        }
        return _updateValueCommand;
      }
      protected set
      {
        _updateValueCommand = value;
        RaisePropertyChanged(nameof(UpdateValueCommand));
      }
    }
    public virtual DelegateCommand<double?> UpdatePreviewValueCommand
    {
      get
      {
        return _updatePreviewValueCommand ?? (_updatePreviewValueCommand = new DelegateCommand<double?>(UpdatePreviewValueCommandExecute));
      }
      protected set
      {
        _updatePreviewValueCommand = value;
        RaisePropertyChanged(nameof(UpdatePreviewValueCommand));
      }
    }
    public virtual DelegateCommand<double?> SetDefaultValueCommand
    {
      get
      {
        if (_setDefaultValueCommand == null)
        {
          _setDefaultValueCommand = new DelegateCommand<double?>(SetDefaultValueCommandExecute);
        }
        return _setDefaultValueCommand;
      }
      protected set
      {
        _setDefaultValueCommand = value;
        RaisePropertyChanged(nameof(SetDefaultValueCommand));
      }
    }

    public virtual DelegateCommand<double?> AltDownCommand
    {
      get
      {
        if (_altDownCommand == null)
        {
          _altDownCommand = new DelegateCommand<double?>(AltDownCommandExecute);
        }
        return _altDownCommand;
      }
      protected set
      {
        _altDownCommand = value;
        RaisePropertyChanged(nameof(AltDownCommand));
      }
    }

    public virtual DelegateCommand<double?> AltUpCommand
    {
      get
      {
        if (_altUpCommand == null)
        {
          _altUpCommand = new DelegateCommand<double?>(AltUpCommandExecute);
        }
        return _altUpCommand;
      }
      protected set
      {
        _altUpCommand = value;
        RaisePropertyChanged(nameof(AltUpCommand));
      }
    }

    /// <summary>
    /// Live drag preview. A null update is ignored, and a value within tolerance of the current
    /// Value sends no preview. The current overlay type is passed so an active Alt overlay persists
    /// while dragging.
    /// </summary>
    protected virtual void PreviewUpdateValueCommandExecute(double? update)
    {
      if (!update.HasValue)
      {
        return;
      }

      if (Math.Abs(Model.Value - update.Value) > _tolerance)
      {
        Model.PreviewUpdateValue(update.Value, _currentOverlayPixelsType);
      }
    }
    /// <summary>
    /// Commit entry point: logs the parameter use, then runs the shared UpdateValue pipeline.
    /// </summary>
    protected virtual void UpdateValueCommandExecute(double? update)
    {
      if (!update.HasValue)
      {
        return;
      }
      WriteLog();
      UpdateValue(update.Value);
    }

    /// <summary>
    /// Shared by commit and preview. If the default is 50 and the update is 50.00003, the
    /// difference is below tolerance, so the visual value is set to 50 and 50 is applied; an update
    /// of 50.2 is applied unchanged. The overlay and Alt flag are reset before the value is pushed,
    /// so the result is shown with the full overlay.
    /// </summary>
    protected void UpdateValue(double update, bool isPreview = false)
    {
        var newValue = update;
        if (Math.Abs(Model.DefaultValue - update) < _tolerance)
        {
            Model.SetVisualValue(Default);
            newValue = Default;
        }

        _currentOverlayPixelsType = OverlayPixelsTypeEnum.opFull;
        _altKeyPressed = false;
        if (isPreview)
        {
            Model.PreviewUpdateValue(newValue, OverlayPixelsTypeEnum.opFull);
        }
        else
        {
            Model.UpdateValue(newValue, true, false);
        }


        // Notification order: ValueApplied listeners first, then the Value and IsValueChanged
        // property changes, then the model's user-change event.
        RaiseValueApplied();
        OnModelValueChanged();
        Model.RaiseUserChangedValue();
    }

    /// <summary>
    /// Runs the same snapping and notification pipeline as a commit, but sends the value as a
    /// preview and writes no log entry.
    /// </summary>
    protected virtual void UpdatePreviewValueCommandExecute(double? update)
    {
        if (update.HasValue)
        {
            UpdateValue(update.Value, isPreview: true);
        }
    }

    protected void RaiseValueApplied()
    {
      ValueApplied?.Invoke();
    }
    /// <summary>
    /// Only forwards to the model. ValueUI refreshes in the view only when the model raises
    /// ValueUIChanged, which OnValueUIChanged relays.
    /// </summary>
    protected virtual void SetValueUICommandExecute(double? update)
    {
      if (!update.HasValue)
      {
        return;
      }
      Model.SetValueUI(update.Value);
    }
    /// <summary>
    /// Only forwards to the model. ValueModel refreshes through OnValueModelChanged when the model
    /// raises ValueModelChanged.
    /// </summary>
    protected virtual void SetValueModelCommandExecute(double? update)
    {
      if (!update.HasValue)
      {
        return;
      }
      Model.SetValueModel(update.Value);
    }
    /// <summary>
    /// The parameter is ignored, and nothing happens when Value already equals Default exactly.
    /// Otherwise the model is reset and its resulting value is committed. Only Value and
    /// IsValueChanged are re-notified; ValueApplied and the user-change event are not raised here.
    /// </summary>
    protected virtual void SetDefaultValueCommandExecute(double? update)
    {
      if (Model.Value == Default)
      {
        return;
      }
      Model.SetDefaultValue();
      Model.UpdateValue(Model.Value, true, false);
      OnModelValueChanged();
    }

    public void SetIsValueAffectsParent(bool isValueAffectsParent,bool isNeedSetValues = false)
    {
      Model.SetIsValueAffectsParent(isValueAffectsParent, isNeedSetValues);
    }

    /// <summary>
    /// The logger factory may return null, and the null-conditional call then skips logging.
    /// </summary>
    public virtual void WriteLog()
    {
      if(Model != null)
        LoggersFactory.CreatePerformanceLogger()?.WriteEffectLog(Model.GetParentFilterName(), Model.ParamName);
    }

    /// <summary>
    /// Acts only on the first Alt-down while the left mouse button is pressed. Highlights and
    /// Whites preview with the lighter-pixels overlay, and Blacks and Shadows with the
    /// darken-pixels overlay. For any other name, the flag is set but the overlay type and preview
    /// are left as they are.
    /// </summary>
    protected virtual void AltDownCommandExecute(double? update)
    {
      if (_altKeyPressed)
      {
        return;
      }
      if (Mouse.LeftButton != MouseButtonState.Pressed)
      {
        return;
      }
      _altKeyPressed = true;

      switch (Model.Name)
      {
        case "Highlights":
        case "Whites":
          _currentOverlayPixelsType = OverlayPixelsTypeEnum.opLighterPixels;
          Model.PreviewUpdateValue(update.Value, _currentOverlayPixelsType);
          break;

        case "Blacks":
        case "Shadows":
          _currentOverlayPixelsType = OverlayPixelsTypeEnum.opDarkenPixels;
          Model.PreviewUpdateValue(update.Value, _currentOverlayPixelsType);
          break;
      }
    }

    /// <summary>
    /// Clears the Alt state and previews the passed value with the full overlay, undoing whatever
    /// AltDownCommandExecute showed.
    /// </summary>
    protected virtual void AltUpCommandExecute(double? update)
    {
      _altKeyPressed = false;
      _currentOverlayPixelsType = OverlayPixelsTypeEnum.opFull;
      Model.PreviewUpdateValue(update.Value, _currentOverlayPixelsType);
    }

    /// <summary>
    /// Handles the model's ValueChanged event, and is also called directly after each commit or
    /// reset to refresh Value and IsValueChanged.
    /// </summary>
    protected void OnModelValueChanged()
    {
      RaisePropertyChanged(nameof(Value));
      RaisePropertyChanged(nameof(IsValueChanged));
    }

    private void OnValueUIChanged()
    {
      RaisePropertyChanged(nameof(ValueUI));
    }

    private void OnValueModelChanged()
    {
      RaisePropertyChanged(nameof(ValueModel));
    }
  }
}
