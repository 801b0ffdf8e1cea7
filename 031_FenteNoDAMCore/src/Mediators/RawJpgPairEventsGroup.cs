using Common.Infrastructure.Mediators;
using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.Core.Mediators
{
    /// <summary>
    /// Events of how raw and JPEG pairs are shown.
    /// </summary>
    public class RawJpgPairEventsGroup
    {
        public MediatorEvent<RawJpgPairDisplayOptions> RawJpgPairDisplayOptionChanged { get; } = new();
    }
}
