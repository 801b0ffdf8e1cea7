#pragma warning disable CS1591

namespace FenteNo.RightPanel.Styles
{
    public partial class ButtonStyles
    {
    }
}
