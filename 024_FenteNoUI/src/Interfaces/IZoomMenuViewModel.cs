namespace FenteNo.UI.Interfaces
{
    /// <summary>
    /// The zoom menu of the bottom bar: its steps in and out, the chosen value, and whether each
    /// may run.
    /// </summary>
    public interface IZoomMenuViewModel
    {
        void ZoomOutCommandExecute();

        void ZoomInCommandExecute();

        void ZoomCommandExecute();

        bool ZoomCommandCanExecute();

        bool ZoomOutCommandCanExecute();

        bool ZoomInCommandCanExecute();
    }
}
