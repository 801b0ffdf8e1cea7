/*
 * Relays the event aggregator's SelectedImageModelUpdated event as the plain CurrentImageChanged
 * event. The subscription is made in the constructor, and Prism's default subscription keeps only
 * a weak reference to this model.
 */
using System;
using Prism.Events;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.Models;

namespace TalleLin.UI.Models.RightPanel
{
    public class InfoModel
    {
        private readonly IEventAggregator _eventAggregator;

        public event Action<IDAMImageModel> CurrentImageChanged;

        public InfoModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            Init();
        }

        private void Init()
        {
            _eventAggregator.GetEvent<SelectedImageModelUpdated>().Subscribe(OnSelectedImageModelUpdated);
        }

        private void OnSelectedImageModelUpdated(IDAMImageModel imageModel)
        {
            CurrentImageChanged?.Invoke(imageModel);
        }
    }
}
