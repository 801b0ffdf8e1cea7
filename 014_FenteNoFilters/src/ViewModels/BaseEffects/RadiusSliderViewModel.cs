/*
 * Provides slider view models whose visibility can be tied to one layer kind. Without layer info a
 * slider is visible for every layer; with it, only for that layer, and it counts as raw when that
 * info equals the default raw layer info. RadiusSliderViewModel adds nothing beyond
 * SliderViewModel.
 */
using Common.Filters.Interfaces;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Core.DataModels.Layers;

namespace FenteNo.Filters.ViewModels.BaseEffects
{
	public class RadiusSliderViewModel : SliderViewModel
	{
		public RadiusSliderViewModel(ISliderEffectModel model) : base(model)
		{
		}	
	}

	public class SliderViewModel : BaseEffectViewModel
	{
		private readonly LayerInfo? _layerInfo;
		private bool _isShowed = true;

		public virtual string ValueFormatString => Model.ValueFormatString;

		public override bool IsRaw => _layerInfo == DefaultLayerInfo.RawLayerInfo;
		public bool IsShowed
		{
			get => _isShowed;
			set => SetProperty(ref _isShowed, value);
		}

		public SliderViewModel(ISliderEffectModel model, LayerInfo? layerInfo = null) : base(model)
		{
			_layerInfo = layerInfo;
		}

		public override bool GetIsVisible(LayerInfo layerInfo) => !_layerInfo.HasValue || layerInfo == _layerInfo.Value;

		public override void SetIsVisible(bool isVisible) => IsShowed = isVisible;
	}
}
