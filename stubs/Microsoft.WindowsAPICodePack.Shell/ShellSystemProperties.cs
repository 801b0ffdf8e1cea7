// Stand-in for Microsoft.WindowsAPICodePack.Shell's System property group, written from the callers.
namespace Microsoft.WindowsAPICodePack.Shell;

public class ShellSystemProperties
{
    public ShellMediaProperties Media { get; } = new ShellMediaProperties();

    public ShellVideoProperties Video { get; } = new ShellVideoProperties();
}
