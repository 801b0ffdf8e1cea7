/*
 * A slider that adds a manipulation command. Executing it with true or false publishes that value
 * as a ShowGridLines event through the shared event aggregator. A null argument publishes nothing.
 */
using Common.Filters.Interfaces;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Logics;
using Prism.Commands;
using FenteNo.Filters.ViewModels.BaseEffects;

namespace FenteNo.Filters.ViewModels.Sliders;

/// <summary>
/// Represents a grid slider model
/// </summary>
public class GridSliderViewModel : SliderViewModel
{
    protected DelegateCommand<bool?> _manipulationCommand;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="effect"></param>
    /// <param name="layerInfo"></param>
    public GridSliderViewModel(ISliderEffectModel effect, LayerInfo layerInfo)
        : base(effect, layerInfo)
    {

    }

    /// <summary>
    /// Gets or sets manipulation command
    /// </summary>
    public virtual DelegateCommand<bool?> ManipulationCommand 
    {
        get
        {
            // The command is created lazily on first read, so a getter call never returns null
            // unless a derived class has set it to null.
            if (_manipulationCommand is null)
            {
                _manipulationCommand = new DelegateCommand<bool?>(ManipulationCommandExecute);
            }

            return _manipulationCommand;
        }
        protected set
        {
            _manipulationCommand = value;
            // Raising the notification lets bindings pick up a command replaced by a derived
            // class.
            RaisePropertyChanged();
        }
    }

    protected virtual void ManipulationCommandExecute(bool? value)
    {
        if (value.HasValue)
        {
            EventContainer.EventInstance.EventAggregator.GetEvent<ShowGridLines>().Publish(value.Value);
        }
    }
}
