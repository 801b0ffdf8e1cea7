using System.Collections.Generic;
using FenteNo.DAM.Core.Models;

namespace FenteNo.DAM.Core.Storages
{
    /// <summary>
    /// The images the user has selected in the photo manager: the current one and all selected
    /// ones. The gallery manager keeps it up to date.
    /// </summary>
    public class DAMStorage
    {
        private IReadOnlyCollection<IDAMImageModel> _multiselectedModels = new List<IDAMImageModel>();

        public IDAMImageModel SelectedModel { get; internal set; }

        public IReadOnlyCollection<IDAMImageModel> MultiselectedModels
        {
            get => _multiselectedModels;
            internal set => _multiselectedModels = value ?? new List<IDAMImageModel>();
        }
    }
}
