/*
 * Maps each effect description to a model class, giving every model the parent filter, the
 * description and the shared history manager, plus the mode manager for control models. Most
 * effect types map straight to one class. Sliders choose further by effect name, icon toggles by
 * parameter name, and extra data by the runtime type of its optional data. An effect type or
 * payload not handled ends in NotImplementedException.
 */
using System;
using System.Collections.Generic;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using FenteNo.Filters.Models.Effects;
using BravoRix.Filters.DataModels;
using BravoRix.Filters.Models.Effects;

namespace BravoRix.Filters.Factories;

public class EffectsFactory : IEffectsFactory
{
	private readonly ILocalHistoriesManager _localHistoriesManager;
	private readonly IModeManager _modeManager;

	private const string AutoVerticalAlignmentParam = "AutoCameraTransformCorrectionOn";

	public EffectsFactory(ILocalHistoriesManager localHistoriesManager, IModeManager modeManager)
	{
		_localHistoriesManager = localHistoriesManager;
		_modeManager = modeManager;
	}

	/// <summary>
	/// For ExtraData, a string or null payload gives a texture model and a float list gives a
	/// curves model. Any other payload breaks out of the switch and reaches the exception below.
	/// </summary>
	public IEffectModel CreateEffect(IEffectDTO effect, IFilterModel parent)
	{
		switch (effect.EffectType)
		{
			case EffectType.Slider:
				return CreateSliderModel(parent, effect);
			case EffectType.ComboBox:
				return new ComboBoxModel(parent, effect, _localHistoriesManager, _modeManager);
			case EffectType.ImageComboBox:
				return new ImageComboBoxModel(parent, effect, _localHistoriesManager, _modeManager);
			case EffectType.SpecialControl:
				return new SpecialControlModel(parent, effect, _localHistoriesManager, _modeManager);
			case EffectType.TitledComboBox:
				return new TitledComboBoxModel(parent, effect, _localHistoriesManager, _modeManager);
			case EffectType.TripleButton:
				return new TripleButtonModel(parent, effect, _localHistoriesManager, _modeManager);
			case EffectType.RadioButton:
				return new RadioButtonModel(parent, effect, _localHistoriesManager, _modeManager);
			case EffectType.CheckBox:
				return new CheckBoxModel(parent, effect, _localHistoriesManager, _modeManager);
			case EffectType.ToggleButton:
				return new ToggleButtonModel(parent, effect, _localHistoriesManager, _modeManager);
			case EffectType.IconToggleButton:
				// An icon toggle that has no icon of its own is a plain toggle.
				return (IEffectModel)CreateIconToggleButtonModel(parent, effect) ?? new ToggleButtonModel(parent, effect, _localHistoriesManager, _modeManager);
			case EffectType.ExtraData:
				if(effect.OptionalData is string)
				{
					return new TextureDataModel(parent, effect, _localHistoriesManager);
				}
				else if (effect.OptionalData is List<float>)
				{
					return new CurvesDataModel(parent, effect, _localHistoriesManager);
				}else if (effect.OptionalData == null)
				{
					return new TextureDataModel(parent, effect, _localHistoriesManager);
				}
				break;
		}

		throw new NotImplementedException("Type effect not implemented.");
	}

	private SliderModel CreateSliderModel(IFilterModel parent, IEffectDTO effect)
	{
		// Only the effect with this exact name gets ToneEffectModel, which shows its values to two
		// decimals; other sliders get the plain model.
		if (effect.EffectName == "MIPLExposureEffect")
		{
			return new ToneEffectModel(parent, effect, _localHistoriesManager, _modeManager);
		}
		return new SliderModel(parent, effect, _localHistoriesManager, _modeManager);
	}

	/// <summary>
	/// Returns null for any parameter but the auto camera-correction one, which lets CreateEffect
	/// fall back to a plain toggle.
	/// </summary>
	private IconToggleButtonModel CreateIconToggleButtonModel(IFilterModel parent, IEffectDTO effect)
	{
		if (effect.ParamName == AutoVerticalAlignmentParam)
		{
			return new AutoVerticalAlignmentModel(parent, effect, _localHistoriesManager, _modeManager);
		}
		return null;
	}
}
