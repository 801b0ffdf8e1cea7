/*
 * Presets list that follows the template notifier. A newly created user template is wrapped in a
 * PresetViewModel, earlier selections are cleared and the new preset is selected. A deleted
 * template's view model is removed from the first collection. Both paths refresh whether the
 * empty-list hint is shown, and InfoHint supplies the translated hint text.
 */
using Common.Localizer.Helpers;
using TalleLin.Core.Templates.Factories;
using TalleLin.Core.Templates.Interfaces;
using TalleLin.Core.Templates.Models;
using System.Collections.Generic;
using System.Linq;

namespace TalleLin.UI.ViewModels.RightPanel.Templates
{
    public class UserPresetsListViewModel : PresetsListViewModel
    {
        private const string _emptyListText = "Create a preset with your own edits by clicking on the + icon";

        public override string InfoHint => _emptyListText.Translate();

        public UserPresetsListViewModel(PresetType type, IEnumerable<CollectionViewModel> items, ITemplateImageCreator presetImageCreator, ITemplateNotifier presetNotifier,
            IPresetsProvider presetsProvider)
            : base(type, items, presetImageCreator, presetNotifier, presetsProvider)
        {
            presetNotifier.UserTemplateCreated += OnUserTemplateCreated;
            presetNotifier.TemplateDeleted += OnPresetDeleted;
        }

        private void OnUserTemplateCreated(INewPresetModel model)
        {
            // Only a User-type list reacts to creations, and a null or empty Collections makes it
            // ignore the event.
            if (Type == PresetType.User)
            {
                if (Collections != null)
                {
                    if (Collections.Any())
                    {
                        DeselectPreviousPresets();

                        var newPresetViewModel = new PresetViewModel(model);
                        SelectNewPreset(newPresetViewModel);

                        UpdateIsShowInfo();
                    }
                }
            }
        }

        private void OnPresetDeleted(INewPresetModel model)
        {
            if (Collections != null)
            {
                if (Collections.Any())
                {
                    // Deletions are looked up only in the first collection, and the preset is
                    // matched by model reference.
                    var userCategory = Collections[0];

                    var deletedPreset = userCategory.PresetsList.FirstOrDefault(x => x.Model == model);

                    if (deletedPreset != null)
                    {
                        // The selection is cleared before removal, so SelectedPreset never points
                        // at a preset that is no longer in the list.
                        if (userCategory.SelectedPreset == deletedPreset)
                        {
                            userCategory.SelectedPreset = null;
                        }

                        userCategory.PresetsList.Remove(deletedPreset);

                        UpdateIsShowInfo();
                    }
                }
            }
        }
    }
}
