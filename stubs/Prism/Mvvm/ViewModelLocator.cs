// Stand-in for Prism's ViewModelLocator (Prism.Mvvm, in Prism.Wpf), written from the callers.
using System.Windows;

namespace Prism.Mvvm;

/// <summary>
/// A view that sets AutoWireViewModel gets, as its DataContext, the view model that
/// ViewModelLocationProvider makes for its type, if one is registered.
/// </summary>
public static class ViewModelLocator
{
    public static readonly DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached(
        "AutoWireViewModel", typeof(bool?), typeof(ViewModelLocator), new PropertyMetadata(null, OnAutoWireViewModelChanged));

    public static bool? GetAutoWireViewModel(DependencyObject obj) => (bool?)obj.GetValue(AutoWireViewModelProperty);

    public static void SetAutoWireViewModel(DependencyObject obj, bool? value) => obj.SetValue(AutoWireViewModelProperty, value);

    private static void OnAutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is true && d is FrameworkElement view)
        {
            ViewModelLocationProvider.AutoWireViewModelChanged(view, (target, viewModel) => ((FrameworkElement)target).DataContext = viewModel);
        }
    }
}
