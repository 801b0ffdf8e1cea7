/*
 * Presents a template collection with a big and a small image, both loaded lazily from the model.
 * The constructor starts loading without waiting, so both images stay null until one dispatcher
 * callback sets them together. Dispose clears both images.
 */
using TalleLin.UI.ViewModels.RightPanel.Templates.Navigation;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Images;
using Common.MVVM;
using TalleLin.Core.Templates.Models;
using TalleLin.UI.ViewModels.RightPanel.Templates.Interfaces;
using System;
using System.Threading.Tasks;
namespace TalleLin.UI.ViewModels.RightPanel.Templates.Base
{
    public class TemplateCollectionViewModel : ObservableItem, ITemplateCollectionViewModel, IDisposable
    {
        private readonly IDispatcher _dispatcher;
        private readonly ITemplatesTabNavigator _tabNavigator;
        private IImageControl _smallImage;
        private IImageControl _bigImage;
        public INewTemplateCollectionModel TemplateCollectionModel { get; }
        public IImageControl BigImage
        {
            get => _bigImage;
            // The protected setter lets subclasses replace the big image; the small image can be
            // set only within this class.
            protected set => SetProperty(ref _bigImage, value);
        }
        public IImageControl SmallImage
        {
            get => _smallImage;
            private set => SetProperty(ref _smallImage, value);
        }
        public TemplateCollectionViewModel(
            INewTemplateCollectionModel templateCollectionModel,
            IDispatcher dispatcher,
            ITemplatesTabNavigator tabNavigator)
        {
            _dispatcher = dispatcher;
            _tabNavigator = tabNavigator;
            TemplateCollectionModel = templateCollectionModel;
            InitAsync().DontAwait();
        }
        private async Task InitAsync()
        {
            // The big image is awaited in full before the small one starts, so the two loads run
            // one after the other.
            var bigImage = await TemplateCollectionModel.BigLazyImage.GetAsync().KeepContext();
            var smallImage = await TemplateCollectionModel.SmallLazyImage.GetAsync().FreeContext();
            // Both assignments run in one posted callback, so SetProperty raises its changes on
            // the dispatcher and the view receives both images in the same pass.
            _dispatcher.BeginInvoke(() =>
            {
                BigImage = bigImage;
                SmallImage = smallImage;
            });
        }
        /// <summary>
        /// Virtual so subclasses can extend cleanup; clearing through the setters raises change
        /// notifications that release the images from bindings.
        /// </summary>
        public virtual void Dispose()
        {
            BigImage = null;
            SmallImage = null;
        }
    }
}
