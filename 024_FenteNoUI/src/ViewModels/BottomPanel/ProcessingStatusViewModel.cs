using Common.MVVM;

namespace FenteNo.UI.ViewModels.BottomPanel
{
    /// <summary>
    /// The bottom bar's processing status.
    /// </summary>
    public class ProcessingStatusViewModel : ObservableItem
    {
    }
}
