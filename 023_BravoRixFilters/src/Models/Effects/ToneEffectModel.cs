/*
 * Slider model that shows its value with two decimals, so 1.5 shows as "1.50"; EffectsFactory uses
 * it for the exposure effect.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using FenteNo.Filters.Models.Effects;

namespace BravoRix.Filters.Models.Effects;

public class ToneEffectModel : SliderModel
{
	private const string DefaultValueFormat = "{0:0.00}";

	public override string ValueFormatString => DefaultValueFormat;

	public ToneEffectModel
	(
		IFilterModel filter,
		IEffectDTO effect,
		ILocalHistoriesManager localHistoriesManager,
		IModeManager modeManager
	) : base(filter, effect, localHistoriesManager, modeManager)
	{
	}
}
