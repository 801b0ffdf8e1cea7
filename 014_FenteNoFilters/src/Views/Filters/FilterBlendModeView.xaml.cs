/*
 * User control whose constructor only loads its XAML markup, with no further code-behind logic or
 * state.
 */
using FenteNo.Filters.ViewModels.Filters;
using System.Windows;
using System.Windows.Controls;

namespace FenteNo.Filters.Views.Filters
{
    /// <summary>
    /// Interaction logic for FilterBlendModeView.xaml
    /// </summary>
    public partial class FilterBlendModeView : UserControl
    {
        public FilterBlendModeView()
        {
            InitializeComponent();
        }
    }
}
