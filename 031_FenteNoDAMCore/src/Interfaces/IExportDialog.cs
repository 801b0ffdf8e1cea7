using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Files.Export;
using Common.ImageProcessing.Primitives;
using FenteNo.DAM.Core.Models;

namespace FenteNo.DAM.Core.Interfaces
{
    /// <summary>
    /// Exports images: through the export dialog, straight to a folder, or back to the host in
    /// plugin mode.
    /// </summary>
    public interface IExportDialog
    {
        void Show(IEnumerable<IExportInformationProvider> infoProviders, IEnumerable<IDAMImageModel> images, ExportParametersType exportParametersType, IExportCallback exportEvents = null);

        void ExportWithParameters(IEnumerable<IExportInformationProvider> infoProviders, IEnumerable<IDAMImageModel> images, ExportParametersType exportParametersType, IExportCallback exportEvents = null);

        void StartExportForPlugin();

        void FinishExportForPlugin();

        string ExportImagePlugin(IExportImageInfo exportImageInfo, IExportInformationProvider infoProvider, bool useTempFolder = false);

        void ExportToExtraPlugin(IExportInformationProvider infoProvider);

        Task StartExportComposerAsync();
    }
}
