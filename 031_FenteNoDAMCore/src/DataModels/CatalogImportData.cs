namespace FenteNo.DAM.Core.DataModels
{
    /// <summary>
    /// One import into a catalog: when it was made; its images carry its id.
    /// </summary>
    public class CatalogImportData
    {
        public long Id { get; set; }

        public long Time { get; set; }
    }
}
