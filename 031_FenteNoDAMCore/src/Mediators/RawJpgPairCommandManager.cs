using FenteNo.DAM.Infrastructure.Enums;
using Common.Infrastructure.Mediators;

namespace FenteNo.DAM.Core.Mediators
{
    /// <summary>
    /// Shared command that sets how raw and JPEG pairs are shown.
    /// </summary>
    public class RawJpgPairCommandManager
    {
        public MediatorCommand<RawJpgPairDisplayOptions?> SetRawJpgPairDisplayOption { get; } = new MediatorCommand<RawJpgPairDisplayOptions?>();
    }
}
