/*
 * Wraps the shared brush settings as a filter item whose visibility is tracked in the IsShowed
 * property.
 */
using FenteNo.Filters.ViewModels.Base;
using System.Windows;
using Common.Brush.ViewModels;

namespace FenteNo.Filters.ViewModels.BaseEffects
{
  public class BrushSettingsFilterItemViewModel : BaseFilterItem
  {
    private bool _isShowed;
    public PaintBrushSettingsViewModel BrushSettingsViewModel { get; }

    public bool IsShowed
    {
      get => _isShowed;
      set => SetProperty(ref _isShowed, value);
    }

    public BrushSettingsFilterItemViewModel(PaintBrushSettingsViewModel brushSettingsViewModel)
    {
      BrushSettingsViewModel = brushSettingsViewModel;
    }

    /// <summary>
    /// Visibility requests go to IsShowed, which raises PropertyChanged only when the value
    /// changes.
    /// </summary>
    public override void SetIsVisible(bool isVisible)
    {
      IsShowed = isVisible;
    }
  }
}
