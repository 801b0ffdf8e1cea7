using FenteNo.DAM.Core.Enums;

namespace FenteNo.DAM.Core.Models.Nodes.SmartFilters
{
    /// <summary>
    /// Edited images whose files are gone: their edits are all that is left of them.
    /// </summary>
    public class LostEditsNodeModel : SmartFilterNodeModel
    {
        public LostEditsNodeModel(long id)
            : base(id, DefaultSmartFiltersEnum.LostEdits, rule: image => image.GetImageWasEdited() && !image.GetIsPathAccessible())
        {
        }
    }
}
