using Common.Core.Models.Instruments.Settings;

namespace Common.Core.Interfaces.Instruments
{
    public interface IInstrumentModel
    {
        InstrumentBrushSettings BrushSettings { get; }
        void PrepareModelForEditMask();
    }
}
