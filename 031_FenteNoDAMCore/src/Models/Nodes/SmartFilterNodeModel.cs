using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Infrastructure.Common.Extensions;
using FenteNo.DAM.Core.Enums;

namespace FenteNo.DAM.Core.Models.Nodes
{
    /// <summary>
    /// A shortcut of the library: its images are those of the catalog that meet its rule, or,
    /// with no rule, those its view gives it.
    /// </summary>
    public class SmartFilterNodeModel : CatalogNodeModel
    {
        public SmartFilterNodeModel(long id, DefaultSmartFiltersEnum smartFilterType, string identifier = null, string name = null, Func<IDAMImageModel, bool> rule = null)
            : base(id, name ?? smartFilterType.GetDescription())
        {
            SmartFilterType = smartFilterType;
            Identifier = identifier ?? smartFilterType.ToString();
            Rule = rule;
            Order = (float)smartFilterType;
        }

        /// <summary>
        /// Raised with the images that joined the node.
        /// </summary>
        public event Action<IReadOnlyCollection<IDAMImageModel>> ImagesAdded;

        public DefaultSmartFiltersEnum SmartFilterType { get; }

        /// <summary>
        /// Tells apart the nodes of one kind, such as the periods of the recent edits.
        /// </summary>
        public string Identifier { get; }

        /// <summary>
        /// The name the node is kept under in the catalog (its shown name is the translation).
        /// </summary>
        public string DBName => Name;

        public bool IsTrash => SmartFilterType == DefaultSmartFiltersEnum.Trash;

        /// <summary>
        /// The shortcuts the user may hide; the others show while they hold images.
        /// </summary>
        public override bool CanBeHidden => SmartFilterType is DefaultSmartFiltersEnum.OpenedFiles or DefaultSmartFiltersEnum.RecentEdits
            or DefaultSmartFiltersEnum.RecentAdded or DefaultSmartFiltersEnum.OnThisDay or DefaultSmartFiltersEnum.Picked
            or DefaultSmartFiltersEnum.Rated or DefaultSmartFiltersEnum.Unflagged;

        internal Func<IDAMImageModel, bool> Rule { get; }

        /// <summary>
        /// The trash takes dropped images, and the shortcuts' root takes dropped shortcuts.
        /// </summary>
        public override bool GetIsDropAllowed() => SmartFilterType is DefaultSmartFiltersEnum.Trash or DefaultSmartFiltersEnum.Favorites;

        /// <summary>
        /// The name under which the shortcut is kept and found among the shortcuts.
        /// </summary>
        public virtual string GetFavoriteAlias() => Identifier;

        /// <summary>
        /// Images bound to the trash go into it.
        /// </summary>
        public override Task BindImagesToNodeAsync(List<IDAMImageModel> images)
        {
            if (IsTrash)
            {
                Owner?.MoveToTrash(images.OfType<DAMImageModel>());
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Takes the catalog's images that meet the rule.
        /// </summary>
        internal void ApplyRule(IEnumerable<IDAMImageModel> catalogImages)
        {
            IEnumerable<IDAMImageModel> images = GetRuleImages(catalogImages);
            if (images == null)
            {
                return;
            }

            IReadOnlyCollection<IDAMImageModel> joined = SetImages(images);
            if (joined.Count > 0)
            {
                ImagesAdded?.Invoke(joined);
            }
        }

        /// <summary>
        /// The images the rule takes; null for a node without a rule.
        /// </summary>
        protected virtual IEnumerable<IDAMImageModel> GetRuleImages(IEnumerable<IDAMImageModel> catalogImages) =>
            Rule == null ? null : catalogImages.Where(Rule);
    }
}
