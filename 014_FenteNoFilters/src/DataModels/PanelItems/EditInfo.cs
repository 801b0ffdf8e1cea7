/*
 * Settable description of one edit entry: identifier, default expansion and hint.
 */
namespace FenteNo.Filters.DataModels.PanelItems
{
    public class EditInfo
    {
        public string Identifier { get; set; }

        public bool ExpandedByDefault { get; set; }

        public string Hint { get; set; }
    }
}
