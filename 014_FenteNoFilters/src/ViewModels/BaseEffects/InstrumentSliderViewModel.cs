/*
 * Slider for an instrument parameter, built on SliderViewModel with null passed as its second
 * constructor argument.
 */
using Common.Filters.Interfaces;
using Common.Infrastructure.ImageProcessing.Layers;
using Prism.Events;
using Common.Core.DataModels.Layers;

namespace FenteNo.Filters.ViewModels.BaseEffects
{
  public class InstrumentSliderViewModel : SliderViewModel
  {
    public InstrumentSliderViewModel(ISliderEffectModel model) : base(model, null)
    {
    }
  }
}
