using System.ComponentModel;
using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.Infrastructure.DataModels
{
    /// <summary>
    /// Data model stores sort settings: Field by which the sorting occurs and sort direction
    /// </summary>
    public class SortSettingsDataModel
    {
        /// <summary>
        /// Used by the direction-only constructor. It has no effect on the parameterless
        /// constructor.
        /// </summary>
        private const SortTypeEnum DefaultSortType = SortTypeEnum.CaptureTime;

        public SortTypeEnum SortType { get; set; }

        /// <summary>
        /// Sort direction: ascending or descending
        /// </summary>
        public ListSortDirection SortDirection { get; set; }

        /// <summary>
        /// Leaves SortType at DeletionDate (value 0) and SortDirection at Ascending. It does not
        /// use DefaultSortType.
        /// </summary>
        public SortSettingsDataModel()
        {
        }

        public SortSettingsDataModel(ListSortDirection sortDirection)
            : this(DefaultSortType, sortDirection)
        {
        }

        /// <summary>
        /// Create data model
        /// </summary>
        /// <param name="sortType">Field by which the sorting occurs</param>
        /// <param name="sortDirection">Sort direction: ascending or descending</param>
        public SortSettingsDataModel(SortTypeEnum sortType, ListSortDirection sortDirection)
        {
            SortType = sortType;
            SortDirection = sortDirection;
        }
    }
}
