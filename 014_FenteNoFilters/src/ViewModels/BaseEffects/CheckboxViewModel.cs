/*
 * Checkbox effect that is visible only for a matching layer. When a WriteToHistory handler is
 * attached, it records each committed value instead of the model doing so.
 */
using System;
using Common.Filters.Interfaces;
using Common.Infrastructure.ImageProcessing.Layers;
using FenteNo.Filters.Models;
using Common.Core.DataModels.Layers;

namespace FenteNo.Filters.ViewModels.BaseEffects
{
  public class CheckboxViewModel : BaseEffectViewModel
  {
    public delegate void WriteToHistoryEventHandler(IValueEffectModel<double> model);

    /// <summary>
    /// Null means no layer matches, so GetIsVisible always returns false for this item.
    /// </summary>
    private readonly LayerInfo? _layerInfo;
    private bool _isShowed;
    public WriteToHistoryEventHandler WriteToHistory { get; set; }
    public bool IsShowed
    {
      get => _isShowed;
      set => SetProperty(ref _isShowed, value);
    }

    /// <summary>
    /// True when the item was created for the raw layer.
    /// </summary>
    public override bool IsRaw => _layerInfo == DefaultLayerInfo.RawLayerInfo;

    public CheckboxViewModel(EffectModel model, LayerInfo? layerInfo = null) : base(model)
    {
      _layerInfo = layerInfo;
      IsShowed = true;
    }

    public override bool GetIsVisible(LayerInfo layerInfo)
    {
      return _layerInfo.HasValue && _layerInfo.Value == layerInfo;
    }

    /// <summary>
    /// Same snapping and notification sequence as the base UpdateValue, plus a preview sent with
    /// the full overlay before the commit. A null update is ignored.
    /// </summary>
    protected override void UpdateValueCommandExecute(double? update)
    {
      if (!update.HasValue)
      {
        return;
      }
      WriteLog();

      var newValue = update.Value;
      if (Math.Abs(Model.DefaultValue - update.Value) < _tolerance)
      {
        Model.SetVisualValue(Default);
        newValue = Default;
      }

      _currentOverlayPixelsType = CyraTo.OverlayPixelsTypeEnum.opFull;
      Model.PreviewUpdateValue(update.Value, _currentOverlayPixelsType);

      _altKeyPressed = false;


      // An attached handler receives the model after its value has been updated, so it sees the
      // new value.
      if (WriteToHistory != null)
      {
        // Update value without writing to history
        Model.UpdateValue(newValue, false, false);

        WriteToHistory(Model);
      }
      else
      {
        Model.UpdateValue(newValue, true, false);
      }


      RaiseValueApplied();
      OnModelValueChanged();
      Model.RaiseUserChangedValue();
    }

    public override void SetIsVisible(bool isVisible)
    {
      IsShowed = isVisible;
    }
  }
}
