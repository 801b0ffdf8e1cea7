/*
 * Gathers the export dialog's choices and turns them into ExportParameters records for the export
 * code. The constructor seeds an ExportParametersViewModel and a ResizeParametersViewModel. The
 * format, quality and folder properties here either forward to those models or sit beside them,
 * and they raise change notice for FilePath, which depends on the folder, the name and the format.
 * AsExportParameters then builds one record per image through CreateParameters, which joins the
 * file choices with a size from ResizeParameters.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.Interfaces;
using Common.Files.Export;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.MVVM;
using Common.Settings;

namespace FenteNo.UI.DataModels
{
    /// <summary>
    /// What the export dialog asks: the folder, the file, its format and quality, and the size.
    /// An export starts from the last export's format, quality and transparency, an export
    /// straight to a folder from the standard ones.
    /// </summary>
    public class ParametersViewModel : ObservableItem
    {
        private string _fileLocationPath;
        private ColorSpaces _selectedColorSpace;

        public ParametersViewModel(ExportParametersType exportParametersType, int width, int height, bool isMultiExport)
        {
            // The saved settings may be null, so the defaults stand in for them.
            var startParameters = exportParametersType == ExportParametersType.ExportImageToPath
                ? new ExportParameters()
                : CommonSettings.Instance.ExportParameters ?? new ExportParameters();
            IsMultiExport = isMultiExport;
            ResizeParameters = new ResizeParametersViewModel(width, height);
            // The file name is not taken from the start parameters; it stays null until
            // SetOriginalFileName or the dialog sets it. Going through the Quality setter clamps a
            // saved quality into 1 to 100.
            ExportParameters = new ExportParametersViewModel(isMultiExport)
            {
                FileFormat = startParameters.FileFormat,
                Quality = startParameters.Quality,
                IsSaveTransparency = startParameters.IsSaveTransparency,
            };
        }

        public bool IsMultiExport { get; }

        public ResizeParametersViewModel ResizeParameters { get; }

        public ExportParametersViewModel ExportParameters { get; }

        public FileFormats SelectedFormat
        {
            get => ExportParameters.FileFormat;
            set
            {
                ExportParameters.FileFormat = value;
                RaisePropertyChanged();
                // FilePath carries the format's extension, so it changes with the format.
                RaisePropertyChanged(nameof(FilePath));
            }
        }

        public ColorSpaces SelectedColorSpace
        {
            get => _selectedColorSpace;
            set => SetProperty(ref _selectedColorSpace, value);
        }

        public int Quality
        {
            get => ExportParameters.Quality;
            set
            {
                ExportParameters.Quality = value;
                // The notice follows the inner setter, so a bound view reads the clamped value:
                // setting 150 shows 100.
                RaisePropertyChanged();
            }
        }

        public string FileLocationPath
        {
            get => _fileLocationPath;
            set
            {
                if (SetProperty(ref _fileLocationPath, value))
                {
                    // FilePath is raised only when SetProperty reports a changed folder.
                    RaisePropertyChanged(nameof(FilePath));
                }
            }
        }

        /// <summary>
        /// The file one image is exported to: the name in the folder, with the format's extension.
        /// </summary>
        public string FilePath => Path.Combine(FileLocationPath ?? string.Empty, ExportParameters.FileName + Common.Files.Export.ExportParameters.GetExtension(SelectedFormat));

        /// <summary>
        /// Names the file after the path's file name, without its extension.
        /// </summary>
        public void SetOriginalFileName(string filePath)
        {
            ExportParameters.FileName = Path.GetFileNameWithoutExtension(filePath);
            // Setting FileName fires only the inner model's notice and FileNameChanged; FilePath
            // belongs to this object, so it is raised here.
            RaisePropertyChanged(nameof(FilePath));
        }

        public ExportParameters AsExportParameters(IExportInformationProvider infoProvider)
        {
            // One image goes to FilePath, which uses the dialog's name rather than the provider's
            // ExportFileName.
            return CreateParameters(FilePath, infoProvider);
        }

        /// <summary>
        /// Each image goes to the folder under its own name.
        /// </summary>
        public List<FileExportParameters> AsExportParameters(IEnumerable<IExportInformationProvider> infoProviders)
        {
            // The extension is worked out once for all images. Each image keeps its provider's
            // name without its own extension: with a folder Out and an extension of .png, a.dng
            // becomes Out\a.png, and a null folder leaves a bare a.png.
            var extension = Common.Files.Export.ExportParameters.GetExtension(SelectedFormat);
            return infoProviders
                .Select(provider => new FileExportParameters(provider,
                    CreateParameters(Path.Combine(FileLocationPath ?? string.Empty, Path.GetFileNameWithoutExtension(provider.ExportFileName) + extension), provider)))
                .ToList();
        }

        private ExportParameters CreateParameters(string filePath, IExportInformationProvider infoProvider)
        {
            // Each image is fitted to the chosen size by its own dimensions, so images of
            // different proportions come out at different sizes.
            IntSize size = ResizeParameters.GetSize(infoProvider.OriginalImageWidth, infoProvider.OriginalImageHeight);
            return new ExportParameters
            {
                ExportFilePath = filePath,
                FileFormat = ExportParameters.FileFormat,
                Quality = ExportParameters.Quality,
                IsSaveTransparency = ExportParameters.IsSaveTransparency,
                BitDepth = ExportParameters.BitDepth,
                Width = size.Width,
                Height = size.Height,
            };
        }
    }
}
