using System;
using System.IO;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.MVVM;

namespace FenteNo.UI.DataModels
{
    /// <summary>
    /// The file an export writes: its name (for one image), format, quality, transparency and bit
    /// depth.
    /// </summary>
    public class ExportParametersViewModel : ObservableItem
    {
        private readonly bool _isMultiExport;
        private string _fileName;
        private FileFormats _fileFormat;
        private int _quality;
        private bool _isSaveTransparency;

        /// <summary>
        /// Called when the file name changes.
        /// </summary>
        public Action FileNameChanged;

        public ExportParametersViewModel(bool isMultiExport)
        {
            _isMultiExport = isMultiExport;
        }

        public string FileName
        {
            get => _fileName;
            set => SetProperty(ref _fileName, value, () => FileNameChanged?.Invoke());
        }

        public FileFormats FileFormat
        {
            get => _fileFormat;
            set => SetProperty(ref _fileFormat, value);
        }

        /// <summary>
        /// The JPEG quality, kept within 1 to 100.
        /// </summary>
        public int Quality
        {
            get => _quality;
            set => SetProperty(ref _quality, Math.Clamp(value, 1, 100));
        }

        public bool IsSaveTransparency
        {
            get => _isSaveTransparency;
            set => SetProperty(ref _isSaveTransparency, value);
        }

        /// <summary>
        /// The bits a sample of a TIFF file; 8 unless the export asks for 16.
        /// </summary>
        public int BitDepth { get; set; } = 8;

        /// <summary>
        /// Several images keep their own names; one image needs a name a file can have.
        /// </summary>
        public bool CanExport() => _isMultiExport || (!string.IsNullOrWhiteSpace(FileName) && FileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0);
    }
}
