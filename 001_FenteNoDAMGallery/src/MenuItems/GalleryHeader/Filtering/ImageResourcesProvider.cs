/*
 * Looks up application resources by key on the UI thread for use as menu icons.
 */
using System.Windows;
using Common.Infrastructure.ApplicationEnvironment;
using Unity;

namespace FenteNo.DAM.Gallery.MenuItems.GalleryHeader.Filtering
{
    public class ImageResourcesProvider : IImageResourcesProvider
    {
        private readonly IDispatcher _uiDispatcher;

        [InjectionConstructor]
        public ImageResourcesProvider(IDispatcher uiDispatcher)
        {
            _uiDispatcher = uiDispatcher;
        }

        public FrameworkElement GetResourceByKey(string imageKey)
        {
            // Runs through the injected UI dispatcher; a missing key or a non-FrameworkElement
            // resource throws.
            return _uiDispatcher.Invoke(() => (FrameworkElement)Application.Current.FindResource(imageKey));
        }
    }
}
