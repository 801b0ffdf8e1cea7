/*
 * An instrument with an icon and a hint that enters and leaves a tool mode, and can discard
 * changes when it leaves.
 */
namespace FenteNo.DAM.Infrastructure.ViewModels.Instruments
{
    public interface ITool : IInstrument
    {
        string Icon { get; }
        string Hint { get; }

        void EnterToolMode();
        void ExitToolMode(bool discardChanges);
        void SendSaveAnalyticEvent();
    }
}
