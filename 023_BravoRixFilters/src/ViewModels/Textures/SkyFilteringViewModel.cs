/*
 * Sky version of the texture filter. It only supplies the translated labels for the custom and
 * show-all options, and hands the model and sky collection to the base class.
 */
namespace BravoRix.Filters.ViewModels.Textures;

using Common.Localizer.Helpers;
using Models.Textures;
using Prism.Commands;
using DataModels;

public class SkyFilteringViewModel : BaseTextureFilteringViewModel
{
    protected override string ShowCustomText => TranslatorExtension.Translate("Show Custom Skies...");

    protected override string ShowAllText => TranslatorExtension.Translate("All Skies");

    public SkyFilteringViewModel(ITexturesModel model, BaseTextureItemsCollectionViewModel skyTexturesCollection)
        : base(model, skyTexturesCollection)
    {
    }
}
