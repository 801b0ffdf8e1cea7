using System.Collections.Generic;
using FenteNo.DAM.Core.Enums;

namespace FenteNo.DAM.Core.Models.Nodes
{
    /// <summary>
    /// A shortcut the user pinned to another node; it shows that node's images.
    /// </summary>
    public class UserShortcutNodeModel : SmartFilterNodeModel
    {
        public UserShortcutNodeModel(long id, CatalogNodeModel originalModel)
            : base(id, DefaultSmartFiltersEnum.Favorites, "shortcut_" + originalModel.Id, originalModel.Name)
        {
            OriginalModel = originalModel;
        }

        public CatalogNodeModel OriginalModel { get; }

        public override bool CanBeHidden => false;

        public override bool GetIsDropAllowed() => false;

        protected override IEnumerable<IDAMImageModel> GetRuleImages(IEnumerable<IDAMImageModel> catalogImages) => OriginalModel.Images;

        public override void RemoveFromShortcuts() => Owner?.RemoveShortcut(OriginalModel);

        /// <summary>
        /// Moves this shortcut to right after the one with the alias.
        /// </summary>
        public override void AddToShortcuts(string favoriteAlias) => Owner?.AddShortcut(OriginalModel, favoriteAlias);
    }
}
