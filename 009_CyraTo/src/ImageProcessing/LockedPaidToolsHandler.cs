using System;
using Common.Infrastructure.Interfaces.Filters;
using Common.ImageProcessing.Base;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces;

namespace ImageProcessing
{
    /// <summary>
    /// Locks the paid tools that the licence does not give in the open image's composer, or frees
    /// them again.
    /// </summary>
    public class LockedPaidToolsHandler : ILockedPaidToolsHandler, IToolsLocker
    {
        private readonly IImageComposerStorage _composerStorage;
        private readonly IFiltersAvailabilityProvider _filtersAvailabilityProvider;

        public LockedPaidToolsHandler(IImageComposerStorage composerStorage, IFiltersAvailabilityProvider filtersAvailabilityProvider)
        {
            _composerStorage = composerStorage;
            _filtersAvailabilityProvider = filtersAvailabilityProvider;
        }

        public void LockToolsForCurrentComposer(bool isLocked)
        {
            _composerStorage.CurrentImageComposer?.SetLockedPaidTools(isLocked ? _filtersAvailabilityProvider.NotSupportedToolsNames : Array.Empty<string>());
        }
    }
}
