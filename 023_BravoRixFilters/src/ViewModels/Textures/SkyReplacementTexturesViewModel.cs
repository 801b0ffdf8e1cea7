/*
 * Builds the sky-selection popup. The constructor creates the sky item collection and a filter
 * bound to it, then assembles the popup entries in display order. The filter comes first and the
 * collection second. A separator and a sky download button are appended only when
 * applicationInfo.IsChineseVersion is false. Selection changes inside the collection reach this
 * view model through the SelectedTextureChanged subscription.
 */
namespace BravoRix.Filters.ViewModels.Textures;

using Common.Core.Interfaces;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Events.WebEvents;
using Common.Infrastructure.Interfaces;
using Common.Localizer.Helpers;
using Common.Web.Enums;
using Common.Web.DataModels;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using Models;
using Models.Textures;
using Prism.Commands;
using Prism.Events;
using FenteNo.Filters.Interfaces;
using BravoRix.Filters.Interfaces;
using System.Collections.ObjectModel;
using System.Windows;

public class SkyReplacementTexturesViewModel : BaseImageTexturesViewModel
{
    protected override string DefaultTextureBitmapName => "default_sky_image@2x.png";
    
    public override string HeaderText => TranslatorExtension.Translate("Sky Selection");

    public SkyReplacementTexturesViewModel(SkyReplacementTexturesModel model, ISkyReplacementTexturesStorage storage, TextureLoader textureLoader,
        IPreviewLoader previewLoader, IAssetsLoader assetsLoader, ILicenseChecker licenseChecker, IEventAggregator eventAggregator, IProcessingStatusReporter processingReporter, IApplicationInfo applicationInfo)
        : base(model)
    {
        InitPopupItems(model, storage, textureLoader, previewLoader, assetsLoader, licenseChecker, eventAggregator, processingReporter, applicationInfo);
    }

    private void InitPopupItems(SkyReplacementTexturesModel model, ISkyReplacementTexturesStorage storage, TextureLoader textureLoader,
        IPreviewLoader previewLoader, IAssetsLoader assetsLoader, ILicenseChecker licenseChecker, IEventAggregator eventAggregator, IProcessingStatusReporter processingReporter, IApplicationInfo applicationInfo)
    {
        // The collection must exist before the filter is built, because the filter receives it as
        // an argument.
        TextureItemsCollection = new SkyItemsCollectionViewModel(model, storage, textureLoader, previewLoader, assetsLoader, licenseChecker, eventAggregator, processingReporter);
        // Without this subscription, picking a sky in the popup would not reach
        // OnSelectedTextureChanged.
        TextureItemsCollection.SelectedTextureChanged += OnSelectedTextureChanged;
        TextureFilteringViewModel = new SkyFilteringViewModel(Model, TextureItemsCollection);
        var popupItems = new ObservableCollection<IPopupItem>()
        {
            TextureFilteringViewModel,
            TextureItemsCollection
        };

        if (!applicationInfo.IsChineseVersion)
        {
            popupItems.Add(new SeparatorViewModel());
            popupItems.Add(new DownloadSkyButtonViewModel(eventAggregator));
        }

        // PopupItems is assigned only after the list is complete, so it never exposes a partly
        // built list.
        PopupItems = popupItems;
    }
}
