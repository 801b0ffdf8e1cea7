/*
 * Reads video metadata and handles playback problems. Thumbnails, durations and fallback frame
 * sizes come from the Windows shell property system, while frame size, codec id and rotation come
 * from MediaInfo. The readers log failures instead of throwing and return a neutral value: the
 * default preview image, zero duration, an empty size or angle 0. The error paths either show a
 * message naming the codec, or map the clip's encoding subtype to a codec pack id and show a
 * dialog offering that pack.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Windows.Storage;
using Common.Core.Images.Base;
using Common.Core.Interfaces;
using Common.Infrastructure.Images;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics.Loggers;
using Common.ImageProcessing.Primitives;
using Common.Localizer.Helpers;
using MediaInfo = MediaInfoLib.MediaInfo;
using MediaInfoStreamKind = MediaInfoLib.StreamKind;
using Microsoft.WindowsAPICodePack.Shell;
using FenteNo.UI.Views.Dialogs;
using Windows.Media.Editing;

namespace TalleLin.UI.Helpers
{
    public class VideoFilesHelper : IVideoFilesHelper
    {
        /// <summary>
        /// Loaded once per helper from an application resource and used whenever a shell thumbnail
        /// cannot be obtained.
        /// </summary>
        private readonly BitmapImage _defaultPreview;
        private readonly IPreviewImageFactory _previewImageFactory;
        private readonly IDialogCreator _dialogCreator;

        public VideoFilesHelper(IPreviewImageFactory previewImageFactory, IDialogCreator dialogCreator)
        {
            _defaultPreview = new BitmapImage(new Uri("pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/videoPreview.png"));
            _previewImageFactory = previewImageFactory;
            _dialogCreator = dialogCreator;
        }

        public IPreviewImage GetPreview(string fileName)
        {
            BitmapSource bitmapSource = null;
            try
            {
                using var shellObject = ShellFile.FromFilePath(fileName);

                if (shellObject != null)
                {
                    // ThumbnailOnly asks for a real thumbnail rather than an icon. A file without
                    // one leaves bitmapSource null or throws, and both cases end in the default
                    // preview.
                    shellObject.Thumbnail.FormatOption = ShellThumbnailFormatOption.ThumbnailOnly;

                    bitmapSource = shellObject?.Thumbnail?.BitmapSource;
                }
            }
            catch (Exception e)
            {
                Log.Warning($"Couldn't get preview for {fileName} video. {e.Message}");
            }
            if (bitmapSource == null)
                bitmapSource = _defaultPreview;

            // BitmapFrame.Create wraps the source, so the factory receives a frame both for a
            // thumbnail and for the default image.
            return _previewImageFactory.CreatePreview(BitmapFrame.Create(bitmapSource));
        }

        public TimeSpan GetVideoDuration(string fileName)
        {
            var result = TimeSpan.Zero;
            try
            {
                using var shellObject = ShellFile.FromFilePath(fileName);
                // The shell reports duration in 100-nanosecond units, so dividing by 10,000,000
                // gives seconds. Integer division drops the fraction: 754,000,000 units becomes 75
                // s, not 75.4 s. A missing property makes Value.Value throw, which lands in the
                // catch and leaves zero.
                result = TimeSpan.FromSeconds((double)(shellObject.Properties.System.Media.Duration.Value.Value / 10000000UL));
            }
            catch (Exception e)
            {
                Log.Warning($"Couldn't get duration for {fileName} video. {e.Message}");
            }
            return result;
        }

        public IntSize GetVideoSize(string fileName)
        {
            var size = IntSize.Empty;
            // A null or empty name skips all probing and returns IntSize.Empty.
            if (!string.IsNullOrEmpty(fileName))
            {
                try
                {
                    MediaInfo mediaSource = new MediaInfo();
                    mediaSource.Open(fileName);
                    // Stream index 0 is the first video stream. Get returns text, and anything
                    // that is not an integer fails TryParse and falls through to the shell.
                    string width = mediaSource.Get(MediaInfoStreamKind.Video, 0, "Width");
                    string height = mediaSource.Get(MediaInfoStreamKind.Video, 0, "Height");
                    mediaSource.Close();
                    int iWidth, iHeight;

                    if (int.TryParse(width, out iWidth) && int.TryParse(height, out iHeight))
                    {
                        size = new IntSize(iWidth, iHeight);
                    }
                    else
                    {
                        // Fallback when MediaInfo gave no usable numbers: the shell's frame width
                        // and height. Missing values throw, and the catch then leaves the size
                        // empty.
                        using var shellObject = ShellFile.FromFilePath(fileName);
                        iHeight = (int)shellObject.Properties.System.Video.FrameHeight.Value.Value;
                        iWidth = (int)shellObject.Properties.System.Video.FrameWidth.Value.Value;
                        size = new IntSize(iWidth, iHeight);
                    }
                }
                catch (Exception e)
                {
                    Log.Warning($"Couldn't get size for {fileName} video. {e.Message}");
                }
            }

            return size;
        }

        public void HandleVideoPlaybackError(string videoFilePath)
        {
            // A null path shows nothing. Any other path always ends in the error message, with or
            // without a codec.
            if (videoFilePath is null) return;

            string codec = string.Empty;

            try
            {
                MediaInfo mediaSource = new MediaInfo();

                mediaSource.Open(videoFilePath);
                codec = mediaSource.Get(MediaInfoStreamKind.Video, 0, "CodecID");
                mediaSource.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine($"Couldn't get codec for {videoFilePath} video. {e.Message}");
            }

            // A codec of "avc1" becomes " (avc1)" and fills {0}; an empty codec leaves the
            // sentence without the parenthesis.
            string codecText = string.IsNullOrEmpty(codec) ? string.Empty : $" ({codec})";

            string description = string
                .Format(TranslatorExtension.Translate("Looks like the video player doesn’t support the codec that was used to compress the file{0}. Install the file and try again."), codecText);

            _dialogCreator.MessageBox.ShowError(
                TranslatorExtension.Translate("Unable to play video"),
                description);
        }

        public async Task<bool> HandleMissingVideoCodecAsync(string videoFilePath)
        {
            if (videoFilePath is null) return false;
            string packageId = await TryGetCodecPackId(videoFilePath);
            // Returns true only if a known codec pack id was found and the user accepted the
            // dialog. Unknown or unreadable files return false without showing anything.
            return !string.IsNullOrEmpty(packageId) && DownloadCodecPack(packageId);
        }

        private async Task<string> TryGetCodecPackId(string filePath)
        {
            try
            {
                // Uses the WinRT storage and media editing APIs to read the clip's video encoding
                // subtype. Any failure, including a file these APIs cannot open, is swallowed and
                // yields null.
                var file = await StorageFile.GetFileFromPathAsync(filePath);
                var clip = await MediaClip.CreateFromFileAsync(file);
                var subtype = clip.GetVideoEncodingProperties().Subtype?.ToUpper();

                // The subtype is upper-cased before matching, and any subtype not listed returns
                // null. The id found is passed unchanged to the codec pack dialog.
                switch (subtype)
                {
                    case "MPEG1":
                    case "MPEG2":
                        return "9N95Q1ZZPMH4";
                    case "HEVC":
                        return "9NMZLZ57R3T7";
                    case "AV1":
                    case "{31305641-0000-0010-8000-00AA00389B71}":
                        return "9MVZQVXJBQ9V";
                    case "VP9":
                        return "9N4D0MSMP0PT";
                }
            }
            catch { }

            return null;
        }

        private bool DownloadCodecPack(string packageId)
        {
            var dialog = new VideoCodecPackInfoDialog(packageId);
            bool? result = dialog.ShowDialog();
            // A dialog closed without a result (null) counts as false.
            return result.HasValue && result.Value;
        }

        public int GetRotateAngle(string videoFilePath)
        {
            int rotateAngle = 0;
            if (!string.IsNullOrEmpty(videoFilePath))
            {
                try
                {
                    MediaInfo mediaSource = new MediaInfo();
                    mediaSource.Open(videoFilePath);
                    string rotate = mediaSource.Get(MediaInfoStreamKind.Video, 0, "Rotation");
                    mediaSource.Close();

                    // The rotation text is parsed with the invariant culture and accepted only as
                    // a multiple of 90. For example, "90" gives 90, while "45" or text that cannot
                    // be parsed leaves 0. Values such as 270 or -90 pass through unchanged.
                    if (double.TryParse(rotate, NumberStyles.Any, CultureInfo.InvariantCulture, out double angle) && angle % 90 == 0)
                    {
                        rotateAngle = (int)angle;
                    }
                }
                catch (Exception e)
                {
                    Log.Warning($"Couldn't get rotation for {videoFilePath} video. {e.Message}");
                }
            }

            return rotateAngle;
        }
    }
}
