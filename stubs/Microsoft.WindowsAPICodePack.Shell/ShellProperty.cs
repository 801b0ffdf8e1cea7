// Stand-in for Microsoft.WindowsAPICodePack.Shell's ShellProperty<T>, written from the callers.
namespace Microsoft.WindowsAPICodePack.Shell;

/// <summary>
/// One shell property; its value is null when the file does not hold it.
/// </summary>
public class ShellProperty<T>
{
    internal ShellProperty(T value)
    {
        Value = value;
    }

    public T Value { get; }
}
