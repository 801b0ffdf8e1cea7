/*
 * A dynamic color slider that reports its selection range as disabled.
 */
using Common.Filters.Interfaces;

namespace FenteNo.Filters.ViewModels.Sliders;

public class DependentColorSliderViewModel : DynamicColorSliderViewModel
{
	public override bool IsSelectionRangeEnabled => false;

	public DependentColorSliderViewModel(ISliderEffectModel effect) : base(effect)
	{
	}
}
