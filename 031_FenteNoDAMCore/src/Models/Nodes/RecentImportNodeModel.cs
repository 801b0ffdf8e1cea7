using System;
using System.ComponentModel;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Infrastructure.DataModels;
using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.Core.Models.Nodes
{
    /// <summary>
    /// One recent import: the images it added, shown by the date they were added.
    /// </summary>
    public class RecentImportNodeModel : SmartFilterNodeModel
    {
        public RecentImportNodeModel(long id, long importId, string name, Func<IDAMImageModel, bool> rule)
            : base(id, DefaultSmartFiltersEnum.RecentAdded, "import_" + importId, name, rule)
        {
            ImportId = importId;
            SetSortSettings(new SortSettingsDataModel(SortTypeEnum.ByDateAdded, ListSortDirection.Descending));
        }

        /// <summary>
        /// Raised when the import left the recent ones.
        /// </summary>
        public event Action RecentImportNodeRemoved;

        public long ImportId { get; }

        public override bool CanBeHidden => false;

        public override void Remove()
        {
            base.Remove();
            RecentImportNodeRemoved?.Invoke();
        }
    }
}
