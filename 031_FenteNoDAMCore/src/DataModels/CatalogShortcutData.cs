namespace FenteNo.DAM.Core.DataModels
{
    /// <summary>
    /// A shortcut the user pinned: the node it points to and its place among the shortcuts.
    /// </summary>
    public class CatalogShortcutData
    {
        public long NodeId { get; set; }

        public float Order { get; set; }
    }
}
