/*
 * Gives a video view the path of the item selected in storage. It also lets the view report
 * playback failures and ask for the rotation angle, both through the video helper.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Managers;
using Common.MVVM;
using FenteNo.DAM.Core.Storages;

namespace FenteNo.UI.ViewModels.Video
{
    public class VideoViewModel : ObservableItem, INavigateAware
    {
        #region Fields

        private readonly IVideoFilesHelper _videoHelper;
        private readonly INavigationManager _navigationManager;
        private string _videoFilePath;

        #endregion

        #region Properties

        public string VideoFilePath
        {
            get => _videoFilePath;
            set => SetProperty(ref _videoFilePath, value);
        }

        #endregion

        #region Ctor

        /// <summary>
        /// The path is read only once, here. It is null when storage has no selected model, and it
        /// is not refreshed on later navigation because both navigation hooks are empty.
        /// </summary>
        public VideoViewModel(DAMStorage damStorage, IVideoFilesHelper videoHelper, INavigationManager navigationManager)
        {
            VideoFilePath = damStorage.SelectedModel?.GetImagePath();
            _videoHelper = videoHelper;
            _navigationManager = navigationManager;
        }

        #endregion

        #region INavigateAware

        public void OnNavigateTo()
        {
        }

        public void OnNavigateFrom()
        {
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Reports the failed path to the helper first, then sends the user back to the gallery
        /// module.
        /// </summary>
        public void HandleVideoPlaybackError()
        {
            _videoHelper.HandleVideoPlaybackError(VideoFilePath);
            _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.Gallery);
        }

        public int GetRotatedAngle()
        {
            return _videoHelper.GetRotateAngle(VideoFilePath);
        }

        #endregion

    }
}
