using Common.Filters.Interfaces;
using FenteNo.Filters.ViewModels.BaseEffects;
using System;
using System.Windows.Media;

namespace FenteNo.Filters.ViewModels.Sliders;

/// <summary>
/// Represents a dynamic color slider model
/// </summary>
public class DynamicColorSliderViewModel : SliderViewModel
{
	private Color _color;

	/// <summary>
	/// Gets or sets color
	/// </summary>
	public Color Color
	{
		get => _color;
		set
		{
			// ColorChanged fires only when the value actually changes, not on a repeated
			// assignment.
			if (SetProperty(ref _color, value))
				ColorChanged?.Invoke(_color);
		}
	}
	public event Action<Color> ColorChanged;

	public DynamicColorSliderViewModel(ISliderEffectModel effect) : base(effect, null)
	{
	}
}
