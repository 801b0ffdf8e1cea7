using System;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Settings;
using Prism.Events;

namespace FenteNo.DAM.Core.Managers
{
    /// <summary>
    /// The gallery's tile size: a zoom keeps the new size in the settings and tells the program.
    /// </summary>
    public class PreferredItemHeightManager
    {
        private readonly IDAMSettings _settings;
        private readonly IEventAggregator _eventAggregator;

        public PreferredItemHeightManager(IDAMSettings settings, IEventAggregator eventAggregator)
        {
            _settings = settings;
            _eventAggregator = eventAggregator;
        }

        public event Action PreferredHeightChanged;

        public void Zoom(PreferredItemHeightEnum itemHeight)
        {
            _settings.SelectedGalleryItemHeight = itemHeight;
            _eventAggregator.GetEvent<PreferredItemHeightChanged>().Publish(itemHeight);
            PreferredHeightChanged?.Invoke();
        }
    }
}
