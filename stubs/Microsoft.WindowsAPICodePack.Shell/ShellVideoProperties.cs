// Stand-in for Microsoft.WindowsAPICodePack.Shell's System.Video property group, written from the callers.
namespace Microsoft.WindowsAPICodePack.Shell;

public class ShellVideoProperties
{
    public ShellProperty<uint?> FrameHeight { get; } = new ShellProperty<uint?>();

    public ShellProperty<uint?> FrameWidth { get; } = new ShellProperty<uint?>();
}
