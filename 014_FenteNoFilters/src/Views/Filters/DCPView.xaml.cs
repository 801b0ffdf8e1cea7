/*
 * User control whose constructor only loads its XAML markup; it adds no code-behind logic.
 */
using FenteNo.Filters.ViewModels.Filters;
using System.Windows;
using System.Windows.Controls;
using Common.Filters.UserControls;

namespace FenteNo.Filters.Views.Filters
{
    public partial class DCPView : UserControl
    {
        public DCPView()
        {
            InitializeComponent();
        }
    }
}
