// Stand-in for Microsoft.WindowsAPICodePack.Shell's ShellProperties, written from the callers:
// the shell's property store is not read, so every property's value is null.
namespace Microsoft.WindowsAPICodePack.Shell;

public class ShellProperties
{
    public ShellSystemProperties System { get; } = new ShellSystemProperties();
}
