/*
 * Sky texture tile for suggested skies that adds nothing to SkyTextureViewModel and passes every
 * constructor argument straight to it.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Interfaces;
using BravoRix.Filters.Models.Textures;

namespace BravoRix.Filters.ViewModels.Textures;

public class SuggestedSkyTextureViewModel : SkyTextureViewModel
{
    public SuggestedSkyTextureViewModel(ITexturesModel model, ResourceInfo resourceInfo, IPreviewLoader previewLoader, IProcessingStatusReporter processingReporter) : base(model, resourceInfo, previewLoader, processingReporter)
    {
    }
}
