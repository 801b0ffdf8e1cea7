// Stand-in for Microsoft.WindowsAPICodePack.Shell's ShellProperty<T>, written from the callers.
namespace Microsoft.WindowsAPICodePack.Shell;

/// <summary>
/// One shell property; its value is the default (null) as the shell is not asked.
/// </summary>
public class ShellProperty<T>
{
    public T Value { get; }
}
