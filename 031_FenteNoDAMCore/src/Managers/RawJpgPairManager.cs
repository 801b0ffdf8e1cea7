using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Mediators;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.Core.Managers
{
    /// <summary>
    /// How raw and JPEG pairs are shown: both, or one side of each pair. It takes the shared
    /// command that sets it, keeps the choice in the settings and tells the program.
    /// </summary>
    public class RawJpgPairManager : IRawJpgPairManager
    {
        private readonly IDAMSettings _settings;
        private readonly RawJpgPairEventsGroup _events;

        public RawJpgPairManager(IDAMSettings settings, IEventMediatorContainer eventMediatorContainer)
        {
            _settings = settings;
            _events = eventMediatorContainer.GetEvents<RawJpgPairEventsGroup>();
            CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>()
                .RawJpgPairCommands.SetRawJpgPairDisplayOption.ActionExecute = SetRawJpgPairDisplayOption;
        }

        public RawJpgPairDisplayOptions RawJpgPairDisplayOption => _settings.RawJpgPairDisplayOption;

        private void SetRawJpgPairDisplayOption(RawJpgPairDisplayOptions? option)
        {
            if (option == null || option == _settings.RawJpgPairDisplayOption)
            {
                return;
            }

            _settings.RawJpgPairDisplayOption = option.Value;
            _events.RawJpgPairDisplayOptionChanged.Push(option.Value);
        }
    }
}
