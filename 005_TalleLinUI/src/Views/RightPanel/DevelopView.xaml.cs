/*
 * Forwards navigation to the DataContext when it is an INavigationItem. The navigate-to call is
 * held back until the control's first Loaded event completes a one-shot task. Navigate-from is
 * forwarded at once.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Interfaces;
using TalleLin.Core.Templates.Navigation;

namespace TalleLin.UI.Views.RightPanel;

/// <summary>
/// Represents the interaction logic for the DevelopView user control, providing a UI for develop panel functionality.
/// </summary>
public partial class DevelopView : UserControl, IView
{
    #region Private Fields

    /// <summary>
    /// Completed by the first Loaded event. Later TrySetResult calls do nothing, so the task stays
    /// completed once set.
    /// </summary>
    private readonly TaskCompletionSource<bool> _taskCompletionSource;

    #endregion Private Fields

    #region Public Constructors

    public DevelopView()
    {
        InitializeComponent();

        _taskCompletionSource = new TaskCompletionSource<bool>();
        Loaded += OnLoaded;
    }

    #endregion Public Constructors

    #region Public Methods

    async Task IView.OnNavigateToAsync()
    {
        // If navigation arrives before Loaded, this waits so the view model is told only once the
        // view is loaded. After that it returns at once.
        await _taskCompletionSource.Task.KeepContext();

        if (DataContext is INavigationItem navigationItem)
        {
            navigationItem.OnNavigateTo();
        }
    }

    void IView.OnNavigateFrom()
    {
        if(DataContext is INavigationItem navigationItem)
        {
            navigationItem.OnNavigateFrom();
        }
    }

    #endregion Public Methods

    #region Private Methods

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        _taskCompletionSource.TrySetResult(true);
    }

    private void OnPreviewMouseClick(object sender, MouseButtonEventArgs e)
    {
        // Clicks with a ClickCount of 2 or more are marked handled, so only the first click of a
        // run passes on.
        if (e.ClickCount > 1)
        {
            e.Handled = true;
        }
    }

    #endregion Private Methods
}
