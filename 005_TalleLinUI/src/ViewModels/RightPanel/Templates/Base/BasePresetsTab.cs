/*
 * Base for a tab that lists presets of one PresetType. It passes the type's description and the
 * tab name to BaseTabContent and keeps the type, title and identifier. Subclasses decide how a
 * PresetInfo marks or clears a selection.
 */
using Common.ImageProcessing.Base.Edits;
using Common.Infrastructure.Common.Extensions;
using FenteNo.Filters.Tabs.Base;
using FenteNo.Filters.Tabs.Content.Interfaces;
using TalleLin.Core.Templates.Models;
using TalleLin.UI.ViewModels.RightPanel.Templates.Interfaces;

namespace TalleLin.UI.ViewModels.RightPanel.Templates.Base
{
    public abstract class BasePresetsTab : BaseTabContent, ICollectionsTabViewModel
    {
        public PresetType Type { get; }
        public string Title { get; }
        public string Identifier { get; }

        protected BasePresetsTab(PresetType buttonType, string name, string identifier)
            : base(buttonType.GetDescription(), name)
        {
            Type = buttonType;
            Title = name;
            Identifier = identifier;
        }

        public abstract void CheckSelection(PresetInfo presetInfo);
        public abstract void RemoveSelection();
    }
}
