using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Files.Export;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.DataModels.Export.Enums;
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

        /// <summary>
        /// Exports with the previous export's settings, in the given format, quality and bit depth
        /// when they are given, to the given folder or else to one the user picks.
        /// </summary>
        void ExportWithParameters(IEnumerable<IExportInformationProvider> infoProviders, IEnumerable<IDAMImageModel> images, ExportParametersType exportParametersType, IExportCallback exportEvents = null, FileFormats? format = null, int quality = 0, int bitDepth = 8, string folder = null);

        void StartExportForPlugin();

        void FinishExportForPlugin();

        string ExportImagePlugin(IExportImageInfo exportImageInfo, IExportInformationProvider infoProvider, bool useTempFolder = false);

        void ExportToExtraPlugin(IExportInformationProvider infoProvider);

        Task StartExportComposerAsync();
    }
}
