// Stand-in for Microsoft.WindowsAPICodePack.Shell's ShellThumbnailFormatOption, written from the callers.
namespace Microsoft.WindowsAPICodePack.Shell;

public enum ShellThumbnailFormatOption
{
    Default,
    ThumbnailOnly,
    IconOnly
}
