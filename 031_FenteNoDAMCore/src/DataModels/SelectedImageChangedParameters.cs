using FenteNo.DAM.Core.Models;

namespace FenteNo.DAM.Core.DataModels
{
    /// <summary>
    /// The image selected now; null when the selection was cleared.
    /// </summary>
    public class SelectedImageChangedParameters
    {
        public SelectedImageChangedParameters(IDAMImageModel selectedModel)
        {
            SelectedModel = selectedModel;
        }

        public IDAMImageModel SelectedModel { get; }
    }
}
