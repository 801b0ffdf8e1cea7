/*
 * A slider without layer info that also exposes a left-hand caption, translated once in the
 * constructor.
 */
using Common.Filters.Interfaces;
using FenteNo.Filters.ViewModels.BaseEffects;
using Common.Localizer.Helpers;

namespace FenteNo.Filters.ViewModels.Sliders;

/// <summary>
/// Represents a balance slider model
/// </summary>
public class BalanceSliderViewModel : SliderViewModel
{
	public string LeftCaption { get; }

	public BalanceSliderViewModel(ISliderEffectModel effect, string leftCaption) : base(effect, null)
	{
		LeftCaption = leftCaption.Translate();
	}
}
