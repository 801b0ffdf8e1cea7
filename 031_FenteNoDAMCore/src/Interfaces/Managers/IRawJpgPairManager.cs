/*
 * Exposes the current display option for RAW and JPG pairs.
 */
using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.Core.Interfaces.Managers
{
    public interface IRawJpgPairManager
    {
        RawJpgPairDisplayOptions RawJpgPairDisplayOption { get; }
    }
}
