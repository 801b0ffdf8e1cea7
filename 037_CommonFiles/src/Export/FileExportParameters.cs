using Common.Core.Interfaces;

namespace Common.Files.Export
{
    /// <summary>
    /// The parameters one image of a multiple export is written with.
    /// </summary>
    public class FileExportParameters
    {
        public FileExportParameters(IExportInformationProvider infoProvider, ExportParameters parameters)
        {
            InfoProvider = infoProvider;
            Parameters = parameters;
        }

        public IExportInformationProvider InfoProvider { get; }

        public ExportParameters Parameters { get; }
    }
}
