/*
 * User control with no logic in code; the constructor only loads its XAML markup.
 */
using FenteNo.Filters.ViewModels.Filters;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;


namespace FenteNo.Filters.Views.Filters
{
    public partial class CurvesView : UserControl
    {
        public CurvesView()
        {
            InitializeComponent();
        }
    }
}
