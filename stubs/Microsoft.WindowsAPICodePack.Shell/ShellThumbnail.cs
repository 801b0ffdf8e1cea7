// Stand-in for Microsoft.WindowsAPICodePack.Shell's ShellThumbnail, written from the callers:
// the shell draws no thumbnail here and no served package decodes a video's frames, so
// BitmapSource is null.
using System.Windows.Media.Imaging;

namespace Microsoft.WindowsAPICodePack.Shell;

public class ShellThumbnail
{
    public ShellThumbnailFormatOption FormatOption { get; set; }

    public BitmapSource BitmapSource => null;
}
