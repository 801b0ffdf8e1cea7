/*
 * Right-panel view for a tool, built on the filter view base around the tool instance, which also
 * supplies the view's icon and tooltip text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common.Infrastructure.Interfaces.Instruments;
using FenteNo.DAM.Infrastructure.ViewModels.Instruments;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Views.Filters;

namespace TalleLin.UI.Views.RightPanel.Filters
{
    /// <summary>
    ///     Interaction logic for ToolView.xaml
    /// </summary>
    public partial class ToolView : BaseFilterView, IEditFilterView, IFilterView
    {
        public ToolView(ITool dataContext) : base(dataContext)
        {
            InitializeComponent();
            Icon = dataContext.Icon;
            ToolTip = dataContext.Hint;
        }

        public bool IsEditRaw { get; }
        public string EditId => ((ICollapsible)Data)?.InstrumentModel?.EditId;

        /// <summary>
        /// These are plain auto-properties, unlike the dependency properties in the edit view, so
        /// setting them raises no change notification for bindings.
        /// </summary>
        public bool IsActive { get; set; }

        public bool IsHighlighted { get; set; }

        public string Icon { get; }

        public event EventHandler<bool> Hovered;
    }
}
