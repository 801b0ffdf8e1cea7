/*
 * Right-panel view for one edit, built on the shared filter view base around an instrument. Active
 * and highlighted flags are dependency properties so XAML can bind and style them, and pointer
 * hover is reported through Hovered. Hover tracking follows the visual tree: loading subscribes to
 * IsMouseOver changes, and unloading removes that subscription.
 */
#nullable disable
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Common.Infrastructure.Interfaces.Instruments;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Views.Filters;

namespace TalleLin.UI.Views.RightPanel.Filters
{
    /// <summary>
    /// Interaction logic for EditFilterView.xaml
    /// </summary>
    public partial class EditFilterView : BaseFilterView, IEditFilterView, IFilterView
    {
        /// <summary>
        /// Defaults to true, so a new view counts as active until set otherwise.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(nameof(IsActive),
            typeof(bool), typeof(EditFilterView), new PropertyMetadata(true));

        public static readonly DependencyProperty IsHighlightedProperty = DependencyProperty.Register(nameof(IsHighlighted),
            typeof(bool), typeof(EditFilterView), new PropertyMetadata(false));
        
        public EditFilterView(FenteNo.DAM.Infrastructure.ViewModels.Instruments.IInstrument dataContext) : base(dataContext)
        {
            InitializeComponent();
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
        }
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(UIElement.IsMouseOverProperty, typeof(EditFilterView));
            dpd?.AddValueChanged(this, IsMouseOverChangedCallback);
        }
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(UIElement.IsMouseOverProperty, typeof(EditFilterView));
            // The descriptor keeps a strong reference to this handler, so removing it on unload
            // lets an unloaded view be collected.
            dpd?.RemoveValueChanged(this, IsMouseOverChangedCallback);
        }

        private void IsMouseOverChangedCallback(object sender, System.EventArgs e)
        {
            // Sends the new IsMouseOver value: true as the pointer enters, false as it leaves.
            Hovered?.Invoke(this, IsMouseOver);
        }

        public bool IsEditRaw { get; }
        /// <summary>
        /// Null when Data or its instrument model is null.
        /// </summary>
        public string EditId => ((ICollapsible)Data)?.InstrumentModel?.EditId;

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        public bool IsHighlighted
        {
            get => (bool)GetValue(IsHighlightedProperty);
            set => SetValue(IsHighlightedProperty, value);
        }
        
        public event System.EventHandler<bool> Hovered;
    }
}
