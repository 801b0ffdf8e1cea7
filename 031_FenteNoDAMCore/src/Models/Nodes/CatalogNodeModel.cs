namespace FenteNo.DAM.Core.Models.Nodes
{
    /// <summary>
    /// A node of the catalog tree (a folder, an album or a collection) as the photo manager's
    /// views select it.
    /// </summary>
    public class CatalogNodeModel
    {
    }
}
