/*
 * Gives read-only access to the masking instrument that is current.
 */
namespace Common.Core.Interfaces.Instruments
{
    public interface ICurrentInstrumentStorage
    {
        IInstrumentModel CurrentMaskingInstrument { get; }
    }
}
