using System.Windows;

namespace Common.MVVM.Helper
{
    /// <summary>
    /// Shows the program's main window, or ends the program.
    /// </summary>
    public static class DisplayApplicationHelper
    {
        /// <summary>
        /// Shows the main window (restored when minimized) and brings it to the front.
        /// </summary>
        public static void ShowApplication()
        {
            Window window = Application.Current?.MainWindow;
            if (window == null)
            {
                return;
            }

            window.Show();
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }
            window.Activate();
        }

        public static void CloseApplication()
        {
            Application.Current?.Shutdown();
        }
    }
}
