/*
 * Preset list tab that recomputes the info hint visibility right after the collections are set up.
 */
using System.Collections.Generic;
using TalleLin.Core.Templates.Interfaces;
using TalleLin.Core.Templates.Models;
using TalleLin.Core.Templates.Factories;

namespace TalleLin.UI.ViewModels.RightPanel.Templates
{
    public class PresetsListViewModel : PresetsCollectionsViewModel
    {
        #region Constructors

        public PresetsListViewModel(PresetType type, IEnumerable<CollectionViewModel> items, ITemplateImageCreator presetImageCreator, ITemplateNotifier presetNotifier, IPresetsProvider presetsProvider)
            : base(type, items, presetImageCreator, presetsProvider)
        {
			// This virtual call runs derived overrides before their constructors' bodies run.
			// Collections is already filled by the base constructor.
			UpdateIsShowInfo();
		}
		#endregion		
	}
}
