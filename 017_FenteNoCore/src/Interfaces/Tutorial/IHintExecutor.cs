namespace FenteNo.Core.Interfaces.Tutorial
{
    public interface IHintExecutor
    {
        void ExportFinished();
    }
}
