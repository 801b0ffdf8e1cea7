/*
 * Keeps the first collection of the favorites list in step with favorite flags reported by the
 * notifier. When a model becomes a favorite, a new PresetViewModel wrapping it is appended. When
 * the flag is cleared, the view model wrapping that same model instance is removed. After each
 * change, the base rule decides again whether the empty-list hint is shown.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Localizer.Helpers;
using TalleLin.Core.Templates.Factories;
using TalleLin.Core.Templates.Interfaces;
using TalleLin.Core.Templates.Models;

namespace TalleLin.UI.ViewModels.RightPanel.Templates
{
    public class FavoritesPresetsListViewModel : PresetsListViewModel
    {
        #region Private Fields

        private const string _emptyListText = "Easily save presets by right-clicking and selecting 'Add to Favorites'.";

        #endregion

        #region Public Properties

        public override string InfoHint => _emptyListText.Translate();

        #endregion

        #region Constructors

        public FavoritesPresetsListViewModel(PresetType type, IEnumerable<CollectionViewModel> items, ITemplateImageCreator presetImageCreator, ITemplateNotifier presetNotifier, IPresetsProvider presetsProvider)
            : base(type, items, presetImageCreator, presetNotifier, presetsProvider)
        {
			// Every IsFavoriteChanged event raised by this notifier reaches this list, whatever
			// the source of the change.
			presetNotifier.IsFavoriteChanged += OnIsFavoriteChanged;
        }

        #endregion

        #region Private Methods

        private void OnIsFavoriteChanged(INewPresetModel model)
        {
            // A null model is ignored, and the hint visibility is not recomputed for it.
            if (model != null)
            {
                if (model.IsFavorite)
                {
                    AddToFavorites(model);
                }
                else
                {
                    RemoveFromFavorites(model);
                }
                
                // The base rule looks only at the first collection, so removing the last favorite
                // brings the hint back.
                UpdateIsShowInfo();
            }
        }

        /// <summary>
        /// Удаление пресета из избранного
        /// </summary>
        private void RemoveFromFavorites(INewPresetModel model)
        {
            if (Collections != null && Collections.Any())
            {
                // Models are compared with == on an interface type, which is reference equality.
                // Only a view model built around the very same model instance matches, and only
                // the first match is removed.
                var favoriteToRemove = Collections[0].PresetsList.FirstOrDefault(x => x.Model == model);

                if (favoriteToRemove != null)
                {
                    Collections[0].PresetsList.Remove(favoriteToRemove);
                }
            }
        }

        /// <summary>
        /// Добавление пресета к избранному 
        /// </summary>
        private void AddToFavorites(INewPresetModel model)
        {
			// There is no duplicate check. Two "became favorite" events for one model give two
			// entries. With no collections, the change is dropped.
			if (Collections != null && Collections.Any())
            {
                var preset = new PresetViewModel(model);
                Collections[0].PresetsList.Add(preset);
            }
        }

        #endregion
    }
}
