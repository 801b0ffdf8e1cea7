using Common.Core.Interfaces.Instruments;

namespace Common.Infrastructure.Interfaces.Instruments
{
    public interface ICollapsible
    {
        IInstrumentModel InstrumentModel { get; }

        void FastCollapse();
    }
}
