using System.Windows.Controls;

namespace Common.UI.Controls.Trial
{
    /// <summary>
    /// The sign-in form's text box.
    /// </summary>
    public class WatermarkedMaskedTextBox : TextBox
    {
    }
}
