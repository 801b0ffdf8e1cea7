/*
 * Passes every argument to the base class and adds nothing of its own. Its distinct type is what
 * SkyItemsCollectionViewModel creates and what the category grouping filters on.
 */
namespace BravoRix.Filters.ViewModels.Textures;

using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Interfaces;
using Models.Textures;

public class SkyTextureViewModel : BaseImageTextureViewModel
{
    public SkyTextureViewModel(ITexturesModel model, ResourceInfo resourceInfo, IPreviewLoader previewLoader, IProcessingStatusReporter processingReporter)
        : base(model, resourceInfo, previewLoader, processingReporter)
    {
    }
}
