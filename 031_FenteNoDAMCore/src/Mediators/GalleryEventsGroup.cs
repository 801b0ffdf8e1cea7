using Common.Infrastructure.Mediators;

namespace FenteNo.DAM.Core.Mediators
{
    /// <summary>
    /// Events of the gallery.
    /// </summary>
    public class GalleryEventsGroup
    {
        /// <summary>
        /// Pushed with the number of images selected now.
        /// </summary>
        public MediatorEvent<int> MultiSelectCountChanged { get; } = new();
    }
}
