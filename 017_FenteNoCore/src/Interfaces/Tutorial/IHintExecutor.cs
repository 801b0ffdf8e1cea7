namespace FenteNo.Core.Interfaces.Tutorial
{
    public interface IHintExecutor
    {
        void ExportFinished();

        void InstrumentChanged(Common.Infrastructure.Enums.FilterType filterType);
    }
}
