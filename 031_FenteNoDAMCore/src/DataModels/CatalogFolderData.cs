namespace FenteNo.DAM.Core.DataModels
{
    /// <summary>
    /// A folder added to a catalog, as kept in the catalog file.
    /// </summary>
    public class CatalogFolderData
    {
        public long Id { get; set; }

        public string Path { get; set; }
    }
}
