using Common.Filters;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.ViewModels.Filters;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace FenteNo.Filters.Views.Filters
{
    /// <summary>
    /// Base view for an instrument panel. The same instrument serves both as the binding context
    /// and as the typed Data.
    /// </summary>
    public abstract class BaseFilterView : UserControl, IFilterView
    {
        /// <summary>
        /// Set once in the constructor and never replaced, even if DataContext is later changed.
        /// </summary>
        public DAM.Infrastructure.ViewModels.Instruments.IInstrument Data { get; } 

        protected BaseFilterView(DAM.Infrastructure.ViewModels.Instruments.IInstrument dataContext)
        {
            this.DataContext = dataContext;
            this.Data = dataContext;

            if (dataContext is ViewModels.Base.CollapsibleViewModel collapsible)
            {
                // The panel opens and closes without animation, so it tells the filter at once
                // that opening or closing has finished; the filter waits for that to change mode.
                // A refresh that raises IsCollapsed without changing it finishes nothing.
                bool isCollapsed = collapsible.IsCollapsed;
                collapsible.PropertyChanged += (_, e) =>
                {
                    if (e.PropertyName == nameof(collapsible.IsCollapsed) && collapsible.IsCollapsed != isCollapsed)
                    {
                        isCollapsed = collapsible.IsCollapsed;
                        (collapsible.IsCollapsed ? collapsible.CollapseFinishedCommand : collapsible.ExpandFinishedCommand).Execute();
                    }
                };
            }
        }

        /// <summary>
        /// Replaces the live content with a bitmap snapshot of itself. Only a FrameworkElement
        /// content is captured; any other content is left as it is.
        /// </summary>
        public virtual void Freeze()
        {
            if(this.Content is FrameworkElement frameworkControl)
            {
                // The size is truncated to whole pixels at 96 DPI. A control that has not been
                // laid out yet has size 0, and a zero-size bitmap throws.
                RenderTargetBitmap bmp = new((int)this.RenderSize.Width, (int)this.RenderSize.Height, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
                bmp.Render(frameworkControl);

                this.Background = new System.Windows.Media.ImageBrush(bmp);
                // Hidden rather than Collapsed, so the layout keeps its size while the background
                // brush shows the snapshot.
                frameworkControl.Visibility = Visibility.Hidden;
            }
        }
    }
}
