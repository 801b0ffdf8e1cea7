/*
 * Forwards navigation to the DataContext when it is an INavigationItem. Navigate-to runs
 * synchronously and returns an already completed task.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Common.Infrastructure.Interfaces;
using TalleLin.Core.Templates.Navigation;

namespace TalleLin.UI.Views.RightPanel;

/// <summary>
/// OverlaysView
/// </summary>
public partial class OverlaysView : UserControl, IView
{
    public OverlaysView()
    {
        InitializeComponent();
    }

    Task IView.OnNavigateToAsync()
    {
        (DataContext as INavigationItem)?.OnNavigateTo();
        return Task.CompletedTask;
    }

    void IView.OnNavigateFrom()
    {
        (DataContext as INavigationItem)?.OnNavigateFrom();
    }
}
