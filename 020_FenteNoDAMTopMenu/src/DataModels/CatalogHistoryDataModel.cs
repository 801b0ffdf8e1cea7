/*
 * An immutable value that pairs a catalog path with its file name, both set once by the
 * constructor.
 */
namespace FenteNo.DAM.TopMenu.DataModels
{
    internal struct CatalogHistoryDataModel
    {
        public string Path { get; }
        public string FileName { get; }

        public CatalogHistoryDataModel(string path, string fileName)
        {
            Path = path;
            FileName = fileName;
        }
    }
}
