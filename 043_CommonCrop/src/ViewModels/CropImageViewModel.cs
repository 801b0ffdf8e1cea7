using Common.Core.Interfaces;
using Common.Crop.Models;
using Common.MVVM;

namespace Common.Crop.ViewModels
{
    /// <summary>
    /// The crop screen's view model: entering and leaving the screen loads and unloads the crop
    /// frame on the image, which the crop model tells its listeners.
    /// </summary>
    public class CropImageViewModel : ObservableItem, ICropImageViewModel, INavigateAware
    {
        private readonly CropImageModel _cropImageModel;

        public CropImageViewModel(CropImageModel cropImageModel)
        {
            _cropImageModel = cropImageModel;
        }

        public void OnNavigateTo()
        {
            _cropImageModel.RaiseCropControlLoaded(true);
        }

        public void OnNavigateFrom()
        {
            _cropImageModel.RaiseCropControlLoaded(false);
        }
    }
}
