/*
 * Filter view animated through visual states: EnterState when constructed, ExitState when frozen.
 * Freezing pins the current rendered height as a fixed Height before the exit; when the enter
 * state completes, Height goes back to automatic and the wrap button is brought into view.
 */
using System.Diagnostics;
using System.Windows;
using FenteNo.DAM.Infrastructure.ViewModels.Instruments;
using FenteNo.Filters.Views.Filters;

namespace TalleLin.UI.Views.RightPanel.Filters
{
    /// <summary>
    ///     Interaction logic for L5FilterView.xaml
    /// </summary>
    [DebuggerDisplay("{Data.DebugDisplay}")]
    public partial class L5FilterView : BaseFilterView
    {
        public L5FilterView()
            : base(null)
        {
            InitializeComponent();
            VisualStateManager.GoToElementState(this, "EnterState", false);
        }

        public L5FilterView(IInstrument dataContext)
            : base(dataContext)
        {
            InitializeComponent();
            VisualStateManager.GoToElementState(this, "EnterState", false);
        }

        public override void Freeze()
        {
            base.Freeze();
            //hack to get animation to start from current height to height auto
            Height = RenderSize.Height;
            VisualStateManager.GoToElementState(this, "ExitState", false);
        }

        private void OnEnterStateCompleted(object sender, System.EventArgs e)
        {
            // NaN is WPF's automatic height, so the view sizes to its content again.
            Height = double.NaN;
            FilterWrapButton.AutoBringIntoView();
        }
    }
}
