/*
 * Keeps a dictionary from each gallery image model to its view model in step with the gallery add
 * and remove events, and tells the view when to refresh through ImagesUpdated and ImagesRemoved.
 * The constructor splits the configured preview thread count between two priority-queued task
 * providers, one for common preview loading and one for generating previews, and every view model
 * it creates gets both. Init subscribes the handlers, and the Prism ones run on the UI thread.
 * ImagesUpdated is raised only after the gallery manager has raised ReadyForImagesLoading.
 * Removing the last image sends the app to the new-project screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common.Core.Interfaces;
using Common.Core.Tasks;
using Common.Infrastructure;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Images;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.UI.Events;
using Common.UI.Events.SystemEvents;
using Common.UI.Interfaces.MenuItems;
using Prism;
using Prism.Events;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.EventArgs;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Gallery.Interfaces;
using FenteNo.DAM.Gallery.ViewModels;
using FenteNo.DAM.Infrastructure;
using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.Gallery.Models;

internal class GalleryModel
{
    /// <summary>
    /// These four constants decide how PreviewQueueThreadsCount is split between the common and the
    /// generating preview providers in the constructor.
    /// </summary>
    private const int ThreadCountThreshold = 6;
    private const int MinCommonThreadCount = 2;
    private const int DefaultGeneratingThreadCount = 1;
    private const int MaxGeneratingThreadCount = 2;

    private readonly GalleryManager _galleryManager;
    private readonly IContextMenuItemsFactory _menuItemsFactory;
    private readonly INodeManager _nodeManager;
    private readonly IPreviewManager _previewManager;
    private readonly IDAMCommandMediatorContainer _commandMediatorContainer;
    private readonly IRawJpgPairManager _rawJpgPairManager;
    private readonly IImageImportingManager _imageAttributesManager;
    private readonly IVideoAttributesManager _videoAttributesManager;
    /// <summary>
    /// One view model per model; the add path checks ContainsKey, so a model that arrives again
    /// keeps its existing view model.
    /// </summary>
    private readonly Dictionary<IDAMImageModel, GalleryImageViewModel> _images;
    private readonly PriorityQueuedTaskProvider _commonPreviewTaskProvider;
    private readonly PriorityQueuedTaskProvider _generatingPreviewTaskProvider;
    private readonly IDAMSettings _damSettings;
    private readonly IGalleryImageViewModelUIBehavior _galleryImageViewModelUIBehavior;
    private readonly IEventAggregator _eventAggregator;
    private readonly INavigationManager _navigationManager;
    private readonly IImageComposerStorage _imageComposerStorage;
    private readonly PreferredItemHeightManager _preferredItemHeightManager;
    private readonly IPluginHelper _pluginHelper;
    /// <summary>
    /// Set only in OnReadyForImagesLoading and never reset here, so image updates that come in
    /// earlier change the dictionary but raise no ImagesUpdated.
    /// </summary>
    private bool _canUpdateImages;
    /// <summary>
    /// GetSortedImages and the add, remove and clear steps on _images take this lock.
    /// </summary>
    private object _locker = new();

    public GalleryModel(GalleryManager galleryManager, IContextMenuItemsFactory menuItemsFactory,
        INodeManager nodeManager, IPreviewManager previewManager, ITaskManager taskManager,
        IRawJpgPairManager rawJpgPairManager, IGalleryImageViewModelUIBehavior galleryImageViewModelUIBehavior,
        IDAMSettings damSettings, IEventMediatorContainer mediatorContainer, IEventAggregator eventAggregator,
        INavigationManager navigationManager, IImageImportingManager imageAttributesManager, IVideoAttributesManager videoAttributesManager, IPluginHelper pluginHelper,
        PreferredItemHeightManager preferredItemHeightManager, IImageComposerStorage imageComposerStorage)
    {
        _galleryManager = galleryManager.OrThrowIfNull(nameof(galleryManager));
        _menuItemsFactory = menuItemsFactory.OrThrowIfNull(nameof(menuItemsFactory));
        _nodeManager = nodeManager.OrThrowIfNull(nameof(nodeManager));
        _previewManager = previewManager.OrThrowIfNull(nameof(previewManager));
        _rawJpgPairManager = rawJpgPairManager.OrThrowIfNull(nameof(rawJpgPairManager));
        _imageAttributesManager = imageAttributesManager.OrThrowIfNull(nameof(imageAttributesManager));
        _galleryImageViewModelUIBehavior = galleryImageViewModelUIBehavior.OrThrowIfNull(nameof(galleryImageViewModelUIBehavior));
        _commandMediatorContainer = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
        _images = new Dictionary<IDAMImageModel, GalleryImageViewModel>();
        _eventAggregator = eventAggregator;
        _navigationManager = navigationManager;
        _imageComposerStorage = imageComposerStorage;
        _preferredItemHeightManager = preferredItemHeightManager;
        _pluginHelper = pluginHelper;
        _videoAttributesManager = videoAttributesManager;
        // Both providers are sized by the number of SubPriorityEnum values.
        int subPriorityCount = EnumHelper<SubPriorityEnum>.GetValues().Count();
        _commonPreviewTaskProvider = new PriorityQueuedTaskProvider(subPriorityCount);
        _generatingPreviewTaskProvider = new PriorityQueuedTaskProvider(subPriorityCount);
        _damSettings = damSettings;

        // With 8 threads, generating gets 2 and common gets 6. With 4, generating gets 1 and
        // common gets 3. With 2 or fewer, common gets the whole count and generating still gets 1,
        // so with 2 the total is 3.
        int sumThreads = damSettings.PreviewQueueThreadsCount;
        int generatingThreadCount = sumThreads >= ThreadCountThreshold ? MaxGeneratingThreadCount : DefaultGeneratingThreadCount;
        int commonThreadCount = sumThreads <= MinCommonThreadCount ? sumThreads : sumThreads - generatingThreadCount;

        // Both providers are registered under the same ImagePreview priority and normal thread
        // priority, and differ only in thread count.
        taskManager.RegisterTaskProvider(_commonPreviewTaskProvider, commonThreadCount, ThreadPriority.Normal, PriorityEnum.ImagePreview);
        taskManager.RegisterTaskProvider(_generatingPreviewTaskProvider, generatingThreadCount, ThreadPriority.Normal, PriorityEnum.ImagePreview);
        Init(mediatorContainer);
    }

    public event Action ImagesUpdated;
    public event Action ImagesRemoved;
    public event Action<PreferredItemHeightEnum> PreferredItemHeightChanged;

    public void SelectImage(IDAMImageModel modelDamModel, IPreviewImage previewImage)
    {
        _galleryManager.SelectImage(modelDamModel, previewImage);
    }

    /// <summary>
    /// Returns a copy of the view models taken under the lock, so callers can enumerate it while
    /// events change _images. No sorting happens here, and the order is whatever the dictionary
    /// enumerates.
    /// </summary>
    public List<GalleryImageViewModel> GetSortedImages()
    {
        lock (_locker)
        {
            return _images.Values.ToList();
        }
    }

    public List<IDAMImageModel> GetSelectedImageModels()
    {
        return _galleryManager.GetMultiselectedImageModels().ToList();
    }
    
    public IDAMImageModel GetSelectedImageModel()
    {
        return _galleryManager.CurrentSelectedModel;
    }

    public void SetRawPairFilterOption(RawJpgPairDisplayOptions rawJpgPairDisplayOption)
    {
        _nodeManager.CurrentNode?.SetRawJpgFilterSettings(rawJpgPairDisplayOption);
    }

    /// <summary>
    /// Outside plugin mode, the current image composer's state is saved without being awaited. Zoom
    /// is then enabled on every call.
    /// </summary>
    public void NavigateTo()
    {
        if (!_pluginHelper.IsPluginMode)
        {
            _imageComposerStorage.CurrentImageComposer?.SaveLastStateAsync().DontAwaitLogError();
        }
        _eventAggregator.GetEvent<ZoomEnabled>().Publish(true);
    }

    public void NavigateFrom()
    {
    }

    /// <summary>
    /// The gallery-manager event and the Prism events are hooked here. The raw/JPG option event is
    /// subscribed through the mediator without a thread option.
    /// </summary>
    private void Init(IEventMediatorContainer mediatorContainer)
    {
        _galleryManager.ReadyForImagesLoading += OnReadyForImagesLoading;
        _eventAggregator.GetEvent<GalleryImagesAdded>().Subscribe(OnGalleryImagesUpdated, ThreadOption.UIThread);
        _eventAggregator.GetEvent<GalleryImagesRemoved>().Subscribe(OnGalleryImagesRemoved, ThreadOption.UIThread);
        _eventAggregator.GetEvent<PreferredItemHeightChanged>().Subscribe(OnPreferredItemHeightChanged, ThreadOption.UIThread);
        _eventAggregator.GetEvent<MonitorColorProfileChanged>().Subscribe(OnMonitorColorProfileChanged, ThreadOption.UIThread);

        mediatorContainer
            .GetEvents<RawJpgPairEventsGroup>()
            .RawJpgPairDisplayOptionChanged
            .Subscribe(OnRawJpgPairDisplayOptionChanged);
    }
    
    /// <summary>
    /// The flag is set before UpdateImages is called because UpdateImages checks it; this first
    /// call raises ImagesUpdated for everything already collected.
    /// </summary>
    private void OnReadyForImagesLoading()
    {
        _canUpdateImages = true;
        UpdateImages();
    }

    private void OnPreferredItemHeightChanged(PreferredItemHeightEnum itemHeight)
    {
        _galleryManager.SetPreferredItemHeight(itemHeight);
        PreferredItemHeightChanged?.Invoke(itemHeight);
    }

    /// <summary>
    /// Order matters: the gallery manager sees the update first. In Replace mode, CleanDependencies
    /// then empties the preview queue and disposes every existing view model. New models get their
    /// metadata refreshed and their view models, navigation happens if asked for, and the view is
    /// told last. OperationCanceledException is swallowed, which skips any steps after it.
    /// </summary>
    private void OnGalleryImagesUpdated(ImagesUpdatedArgs updateArgs)
    {
        try
        {
            _galleryManager.GalleryImagesUpdated(updateArgs);
            CleanDependencies(updateArgs);
            
            // The child images are materialized once because the video filter, Except and the loop
            // below each enumerate them.
            var images = updateArgs.ChildImages.ToList();
            
            if (images.HasItems() && updateArgs.CanUpdate())
            {
                // Videos take a separate metadata path, and Except passes only the non-video
                // images to the image attributes manager.
                var videos = images.Where(x => x.IsVideo);
                
                // This runs without being awaited, so view models are created before the metadata
                // update finishes.
                _imageAttributesManager.UpdateShortImagesMetadataIfNeededAsync(images.Except(videos), updateArgs.CatalogNode).DontAwait();
                
                _videoAttributesManager.UpdateVideosMetadata(images.Where(x => x.IsVideo));

                lock (_locker)
                {
                    foreach (IDAMImageModel model in images)
                    {
                        if (!_images.ContainsKey(model))
                        {
                            _images.Add(model, CreateImageViewModel(model));
                        }
                    }
                }
            }
            
            TryNavigateToGallery(updateArgs);

            UpdateImages();
        }
        catch (OperationCanceledException)
        {
            
        }
    }

    /// <summary>
    /// Returns early when nothing was passed or the gallery is already empty, and in that case the
    /// gallery manager is not told either.
    /// </summary>
    private void OnGalleryImagesRemoved(IReadOnlyCollection<IDAMImageModel> imageModels)
    {
        if (!imageModels.HasItems() || !_images.HasItems())
        {
            return;
        }
        // The gallery manager receives the removal as a Remove-mode update before the dictionary
        // changes.
        var args = new ImagesUpdatedArgs(imageModels, ImagesUpdateModeEnum.Remove);
        _galleryManager.GalleryImagesUpdated(args);
        
        bool isImageRemoved = false;
        lock (_locker)
        {
            foreach (IDAMImageModel model in imageModels)
            {
                if (_images.TryGetValue(model, out GalleryImageViewModel image))
                {
                    // The |= keeps the flag true once any model has been removed, so one match is
                    // enough to raise ImagesRemoved.
                    isImageRemoved |= _images.Remove(model);
                    image?.Dispose();
                }
            }
        }
    
        if (isImageRemoved)
        {
            // When the last image goes, the app moves to the empty project's screen and the node
            // manager is told the catalog is empty. ImagesRemoved is raised after that.
            if (!_images.HasItems())
            {
                _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.NewProject);
                _nodeManager.ImagesRemovedFromCatalog();
            }
            ImagesRemoved?.Invoke();
        }
    }

    /// <summary>
    /// Only Replace mode drops the old previews and view models. Other modes add to what is already
    /// there.
    /// </summary>
    private void CleanDependencies(ImagesUpdatedArgs updateArgs)
    {
        if (updateArgs.UpdateMode == ImagesUpdateModeEnum.Replace)
        {
            _galleryManager.ClearImagesPreviewsQueue();
            CleanViewModelDependencies();
        }
    }

    /// <summary>
    /// Each view model is disposed before the dictionary is cleared, and only the clear takes the
    /// lock.
    /// </summary>
    private void CleanViewModelDependencies()
    {
        foreach (GalleryImageViewModel imageViewModel in _images.Values)
        {
            imageViewModel.Dispose();
        }

        lock (_locker)
        {
            _images.Clear();
        }
    }

    /// <summary>
    /// Uses the static NavigationManager.Instance, not the injected _navigationManager.
    /// </summary>
    private static void TryNavigateToGallery(ImagesUpdatedArgs updateArgs)
    {
        if (updateArgs.NeedNavigateToGallery)
        {
            NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.Gallery);
        }
    }

    /// <summary>
    /// Every refresh request goes through here, so nothing reaches the view before the loading
    /// signal.
    /// </summary>
    private void UpdateImages()
    {
        if (_canUpdateImages)
        {
            ImagesUpdated?.Invoke();
        }
    }

    /// <summary>
    /// Both task providers are passed in, so each view model can queue its preview work on either
    /// pool.
    /// </summary>
    private GalleryImageViewModel CreateImageViewModel(IDAMImageModel model)
    {
        return new GalleryImageViewModel(model, _galleryManager, _nodeManager, _imageAttributesManager,
            _previewManager,
            _commonPreviewTaskProvider, _generatingPreviewTaskProvider, _menuItemsFactory,
            _galleryImageViewModelUIBehavior, _commandMediatorContainer, _rawJpgPairManager, _navigationManager,
            _damSettings, _pluginHelper);
    }

    /// <summary>
    /// Passes the new raw/JPG option to each view model's attributes. If one of the two caught
    /// exceptions is thrown, the loop stops and the rest keep the old option. This includes the
    /// InvalidOperationException thrown when the dictionary changes during enumeration.
    /// </summary>
    private void OnRawJpgPairDisplayOptionChanged(RawJpgPairDisplayOptions rawJpgPairDisplayOptions)
    {
        try
        {
            foreach (GalleryImageViewModel model in _images.Values)
            {
                model.AttributesViewModel.RawJpgPairDisplayOptionChanged(rawJpgPairDisplayOptions);
            }
        }
        catch (NullReferenceException)
        {
        }
        catch (InvalidOperationException)
        {
        }
    }

    /// <summary>
    /// Only view models that are visible refresh their color context, and the async calls are not
    /// awaited.
    /// </summary>
    private void OnMonitorColorProfileChanged(MonitorColorProfileChangedEventArgs args)
    {
        try
        {
            foreach (var model in _images.Values.Where(x => x.IsVisible))
            {
                model.UpdateColorContextAsync();
            }
        }
        catch (NullReferenceException)
        {
        }
        catch (InvalidOperationException)
        {
        }
    }

    /// <summary>
    /// Zoom goes through the preferred item height manager. The resulting height comes back through
    /// the PreferredItemHeightChanged subscription.
    /// </summary>
    public void GalleryZoomValueChange(PreferredItemHeightEnum preferredHeight)
    {
        _preferredItemHeightManager.Zoom(preferredHeight);
    }
}
