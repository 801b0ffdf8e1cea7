/*
 * Derives from EditMaskPopupMenuBase and adds only the constructor, which loads the control's
 * XAML-defined content.
 */
using System.Windows;
using SWPhotoEditor.Styles.UserControls;

namespace TalleLin.UI.Views.RightPanel.Masking
{
    /// <summary>
    /// Interaction logic for MaskingControl.xaml
    /// </summary>
    public partial class MaskingControl : EditMaskPopupMenuBase
    {
        public MaskingControl()
        {
            InitializeComponent();
        }
    }
}
