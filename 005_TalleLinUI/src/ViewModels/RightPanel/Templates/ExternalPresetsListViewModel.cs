/*
 * Loads preset categories that arrive through the notifier into this list on the UI thread. The
 * collections are not passed in at construction; they are appended whenever the notifier raises
 * its external-category event. The information hint is always kept hidden for this list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common.Infrastructure.Extensions;
using Common.Localizer.Helpers;
using TalleLin.Core.Templates.Factories;
using TalleLin.Core.Templates.Interfaces;
using TalleLin.Core.Templates.Models;

namespace TalleLin.UI.ViewModels.RightPanel.Templates
{
    public class ExternalPresetsListViewModel : PresetsListViewModel
    {
        #region Private Fields

        private const string _emptyListText = "";

        #endregion

        #region Public Properties

        public override string InfoHint => _emptyListText.Translate();

		#endregion

		#region Constructors

		public ExternalPresetsListViewModel(PresetType type, IEnumerable<CollectionViewModel> items, ITemplateImageCreator presetImageCreator, ITemplateNotifier presetNotifier, IPresetsProvider presetsProvider)
            : base(type, items, presetImageCreator, presetNotifier, presetsProvider)
        {
			// Categories come in later through this event, so the list can start empty and grow
			// each time a category is loaded.
			presetNotifier.ExternalCategoryLoaded += OnExternalCategoryLoaded;
		}

		#endregion

		#region Private methods
		private void OnExternalCategoryLoaded(IEnumerable<INewTemplateCollectionModel> externalCollections)
		{
			// Only a list created with the External type takes these categories. If Collections is
			// null, the event is ignored and no view models are built.
			if (Type != PresetType.External || Collections == null)
				return;

			// Collections is an ObservableCollection that WPF bindings observe, so it is changed
			// on the UI dispatcher. Invoke blocks until the new collections have been added.
			Application.Current.Dispatcher.Invoke(
                () =>
                {
                    Collections.AddRange(externalCollections.Select(CreateExternalPresetsCollectionViewModel));
                });

			UpdateIsShowInfo();
		}

        private CollectionViewModel CreateExternalPresetsCollectionViewModel(INewTemplateCollectionModel model)
        {
            // Each child model of the category becomes a PresetViewModel, and the category name
            // becomes the collection's title.
            return new CollectionViewModel(PresetType.External, model.Children.Select(item => new PresetViewModel(item)), model.Name);
        }

        /// <summary>
        /// This override sets IsShowInfo to false in every case, so the hint stays hidden even with
        /// no collections. It also runs from the base list constructor, replacing the initial true.
        /// </summary>
        protected override void UpdateIsShowInfo()
        {
			IsShowInfo = false;
        }

        #endregion
    }
}
