// Stand-in for Microsoft.WindowsAPICodePack.Shell's System.Media property group, written from the callers.
namespace Microsoft.WindowsAPICodePack.Shell;

public class ShellMediaProperties
{
    /// <summary>
    /// In 100-nanosecond units; not read here, so null.
    /// </summary>
    public ShellProperty<ulong?> Duration { get; } = new ShellProperty<ulong?>();
}
