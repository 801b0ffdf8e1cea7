/*
 * Maps NavigationToViewEnum values to the WPF views shown in image mode. Navigation pages such as
 * projects, gallery, crop, user qualification, new project and unavailable image are created once
 * and reused. Most editing tools are rebuilt on every navigation around the current GetImageView
 * result, and the new instance replaces the one kept in its field. The web, help and onboarding
 * pages get a new view each call, built from a view model taken from the locator. A mode with no
 * case in the switch yields null.
 */
using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.Brush.Views;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Interfaces;
using Common.LinearGradient.Views;
using Common.Luminosity.Views;
using Common.RadialGradient.Views;
using Common.SmartObjectBrush.Views;
using Common.Crop.Views;
using Common.SunRays.Views;
using Common.TiltShift.Views;
using Common.MaskActions.Views;
using Common.HorizonControl.Views;
using Common.Animation.Views;
using FenteNo.UI.Navigation;
using FenteNo.UI.Views.Plugin;
using FenteNo.UI.Views;
using FenteNo.DAM.Infrastructure.Enums;
using System.Windows;
using Prism.Events;
using TalleLin.UI.Views;
using TalleLin.UI.Views.Modes;
using TalleLin.UI.Views.UserQualification;
using TalleLin.UI.LayerTransform.Views;
using Common.PlaceCenter.Views;
using FenteNo.DAM.Infrastructure.ViewModels.Locators;
using FenteNo.DAM.Gallery.Views;
using FenteNo.UI.ViewModels;

namespace TalleLin.UI.Models.Factories;

public class L5NavigationFactory : BaseNavigationFactory
{
    /// <summary>
    /// Kept here, as well as being passed to the base, because the erase, clone-stamp, video and
    /// page views take their view models from it.
    /// </summary>
    private readonly IViewModelsLocator _viewModelsLocator;
    /// <summary>
    /// Used only by the sun rays and studio light views.
    /// </summary>
    private readonly IRenderManager _renderManager;

    #region Private fields

    /// <summary>
    /// Each field holds the last view created for its mode. Fields filled with ??= are reused on
    /// later requests; the others are overwritten on every navigation to their mode.
    /// </summary>
    private FrameworkElement _projectsView;
    private FrameworkElement _maskActionsModule;
    private FrameworkElement _dragDropPhotosView;
    private FrameworkElement _unavailableImageView;
    private FrameworkElement _brushModule;
    private FrameworkElement _gradientMask;
    private FrameworkElement _tiltShift;
    private FrameworkElement _radialMask;
    private FrameworkElement _luminosityMask;
    private FrameworkElement _smartObjectMaskingView;
    private FrameworkElement _animation;
    private FrameworkElement _cropModule;
    private FrameworkElement _erase;
    private FrameworkElement _cloneAndStamp;
    private FrameworkElement _sunRays;
    private FrameworkElement _studioLight;
    private FrameworkElement _placeCenter;
    private FrameworkElement _placeBlurCenter;
    private FrameworkElement _moveTexture;
    private FrameworkElement _galleryView;
    private FrameworkElement _userQualificationView;

    #endregion

    public L5NavigationFactory(
        IViewModelsLocator viewModelsLocator,
        IEventAggregator eventAggregator,
        ISingleImageViewFactory singleImageViewFactory,
        IRenderManager renderManager,
        IApplicationInfo applicationInfo)
        : base(viewModelsLocator, eventAggregator, singleImageViewFactory, applicationInfo)
    {
        _viewModelsLocator = viewModelsLocator;
        _renderManager = renderManager;

        // The returned view is discarded; the call is made once at construction, before any
        // GetImageModeView request.
        GetSingleImageViewModule();
    }

    /// <summary>
    /// Gets the specified view.
    /// </summary>
    /// <param name="mode">the instance of <see cref="NavigationToViewEnum"/>.</param>
    /// <returns>Returns the instance of <see cref="FrameworkElement"/>.</returns>
    public FrameworkElement GetImageModeView(NavigationToViewEnum mode)
    {
        // Stays null for any mode the switch does not list, so callers get null back for those
        // values.
        FrameworkElement view = null;
        switch (mode)
        {
            case NavigationToViewEnum.TrialView:
                view = GetTrialView();
                break;

            case NavigationToViewEnum.SignInView:
                view = GetLoginView();
                break;

            case NavigationToViewEnum.LicenseManagementDeActivatedView:
                view = GetChooseLicenseView();
                break;

            case NavigationToViewEnum.SubscriptionOverdueView:
                view = GetSubscriptionOverdueView();
                break;

            case NavigationToViewEnum.UserQualificationView:
                view = GetUserQualificationView();
                break;

            case NavigationToViewEnum.PasswordChangedView:
                view = GetPasswordNotificationView();
                break;

            // These three modes share the single image view module from the base.
            case NavigationToViewEnum.AdjustView:
            case NavigationToViewEnum.ProCrop:
            case NavigationToViewEnum.ImageEditing:
                view = GetSingleImageViewModule();
                break;

            case NavigationToViewEnum.SeasonPicker:
                view = GetPickerModule();
                break;

            case NavigationToViewEnum.MaskActions:
                // A new tool view is made on each navigation and wraps the current image view. The
                // field keeps only the latest instance; the same pattern holds for the other mask
                // tools below.
                _maskActionsModule = new MaskActionsView(GetImageView());
                view = _maskActionsModule;
                break;

            case NavigationToViewEnum.Brush:
                _brushModule = new BrushView(GetImageView());
                view = _brushModule;
                break;

            case NavigationToViewEnum.LinearGradient:
                _gradientMask = new LinearGradientView(GetImageView());
                view = _gradientMask;
                break;
            case NavigationToViewEnum.TiltShift:
                _tiltShift = new TiltShiftView(GetImageView());
                view = _tiltShift;
                break;
            case NavigationToViewEnum.RadialGradient:
                _radialMask = new RadialGradientView(GetImageView());
                view = _radialMask;
                break;
            case NavigationToViewEnum.Luminosity:
                _luminosityMask = new LuminosityView(GetImageView());
                view = _luminosityMask;
                break;

            case NavigationToViewEnum.SmartMasking:
                _smartObjectMaskingView = new SmartObjectMaskingView(GetImageView());
                view = _smartObjectMaskingView;
                break;
            case NavigationToViewEnum.CinemagraphForeground:
                // Both cinemagraph modes share _animation and differ only in the flag: true for
                // foreground, false for background. Switching between them replaces the view.
                _animation = new AnimationView(GetImageView(), true);
                view = _animation;
                break;
            case NavigationToViewEnum.CinemagraphBackground:
                _animation = new AnimationView(GetImageView(), false);
                view = _animation;
                break;

            case NavigationToViewEnum.Crop:
                // Crop is created on the first request and reused afterwards, and unlike the mask
                // tools it does not wrap the image view.
                view = _cropModule ??= new CropImageView();
                break;

            case NavigationToViewEnum.Erase:
                // Erase and clone-stamp views are built from a view model fetched from the locator
                // each time, not from the image view.
                _erase = new L5EraseView(_viewModelsLocator.GetEraseViewModel());
                view = _erase;
                break;

            case NavigationToViewEnum.CloneAndStamp:
                _cloneAndStamp = new L5CloneStampView(_viewModelsLocator.GetCloneStampViewModel());
                view = _cloneAndStamp;
                break;

            case NavigationToViewEnum.Gallery:
            case NavigationToViewEnum.GalleryModule:
            // The batch plugin session shows the host's images in the gallery, from which the
            // plugin's save menu hands them back.
            case NavigationToViewEnum.PluginOnlyBatchExport:
                view = GetGalleryView();
                break;

            case NavigationToViewEnum.SunRays:
                // Sun rays needs the render manager; studio light also takes the base's event
                // aggregator.
                _sunRays = new SunRaysView(GetImageView(), _renderManager);
                view = _sunRays;
                break;
            case NavigationToViewEnum.StudioLight:
                _studioLight = new StudioLightView(GetImageView(), _renderManager, _eventAggregator);
                view = _studioLight;
                break;
            case NavigationToViewEnum.Horizon:
                // Horizon is neither cached nor kept in a field; every request makes a new view.
                view = new HorizonView();
                break;
            case NavigationToViewEnum.PlaceCenter:
                _placeCenter = new PlaceCenterView(GetImageView());
                view = _placeCenter;
                break;
            case NavigationToViewEnum.PlaceBlurCenter:
                _placeBlurCenter = new PlaceBlurCenterView(GetImageView());
                view = _placeBlurCenter;
                break;
            case NavigationToViewEnum.MoveTexture:
                _moveTexture = new MoveTextureView(GetImageView());
                view = _moveTexture;
                break;
            case NavigationToViewEnum.ProjectsList:
            // Both project modes resolve to the same cached ProjectsView instance.
            case NavigationToViewEnum.ProjectsView:
                view = GetProjectsView();
                break;
            case NavigationToViewEnum.NewProject:
                view = GetDragDropPhotosView();
                break;
            case NavigationToViewEnum.LostImage:
                view = GetLostImageView();
                break;
            case NavigationToViewEnum.VideoView:
                view = GetVideoView();
                break;
            case NavigationToViewEnum.PluginOnlyVersionHomePage:
                view = GetPluginHomeView();
                break;
        }

        return view;
    }

    /// <inheritdoc/>
    public IView GetMembershipPageView()
    {
        // Membership and referral pages both use WebView and differ only in the view model they
        // get from the locator.
        return new WebView(_viewModelsLocator.GetMembershipPageViewModel());
    }

    /// <inheritdoc/>
    public IView GetReferralPageView()
    {
        return new WebView(_viewModelsLocator.GetReferralPageViewModel());
    }

    /// <inheritdoc/>
    public IView GetFeedbackPageView()
    {
        // Feedback and shortcuts share HelpView with different view models.
        return new HelpView(_viewModelsLocator.GetFeedbackPageViewModel());
    }

    /// <inheritdoc/>
    public IView GetShortcutsPageView()
    {
        return new HelpView(_viewModelsLocator.GetShortcutsPageViewModel());
    }

    /// <inheritdoc/>
    public IView GetOnboardingPageView()
    {
        return new OnboardingView(_viewModelsLocator.GetOnboardingPageViewModel());
    }

    /// <summary>
    /// Created on the first call and returned on every later call; the other ??= getters below
    /// follow the same rule.
    /// </summary>
    private FrameworkElement GetProjectsView() => _projectsView ??= new ProjectsView();

    private FrameworkElement GetUserQualificationView()
    {
        return _userQualificationView ??= new UserQualificationView();
    }

    private FrameworkElement GetDragDropPhotosView() => _dragDropPhotosView ??= new DragDropPhotosView();

    private FrameworkElement GetLostImageView() => _unavailableImageView ??= new UnavailableImageView();

    private FrameworkElement GetGalleryView() => _galleryView ??= new GalleryView();

    private FrameworkElement GetVideoView()
    {
        var model = _viewModelsLocator.GetVideoViewModel();
        // A new video view and a fresh locator view model are created on every navigation.
        return new FenteNo.UI.Views.Video.VideoView(model);
    }

    private FrameworkElement GetPluginHomeView()
    {
        // Not cached, so each navigation to the plugin home page builds a new view.
        return new PluginVersionHomeView();
    }
}
