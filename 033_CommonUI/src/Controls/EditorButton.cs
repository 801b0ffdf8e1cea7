using System.Windows.Controls;

namespace Common.UI.Controls
{
    /// <summary>
    /// The editor's plain button.
    /// </summary>
    public class EditorButton : Button
    {
    }
}
