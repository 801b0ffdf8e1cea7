using Luminar.Tools;
using FenteNo.Filters.UserControls;
using FenteNo.Filters.ViewModels.Filters;
using FenteNo.Filters.ViewModels.Filters.Curves;
using FenteNo.Filters.ViewModels.Filters.Curves.Common;
using FenteNo.Filters.ViewModels.Filters.Curves.Heartbreaking;
using FenteNo.Filters.ViewModels.Filters.Curves.HighPerformance;
using FenteNo.Filters.ViewModels.Filters.Curves.PointInspection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;


namespace FenteNo.Filters.Views.Filters
{
    public partial class CurvesView : UserControl
    {
        /// <summary>
        /// Curves panel; all behaviour is defined in XAML.
        /// </summary>
        public CurvesView()
        {
            InitializeComponent();
        }
    }
}
