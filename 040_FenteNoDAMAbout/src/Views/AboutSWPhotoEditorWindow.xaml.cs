/*
 * Shows the About window over the main window, filling in the program's name and full version from
 * IApplicationInfo.
 */
using System.Windows;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Web.Interfaces;

namespace FenteNo.DAM.About.Views
{
    /// <summary>
    /// The About window: the program's name and version.
    /// </summary>
    public partial class AboutSWPhotoEditorWindow : Window
    {
        public AboutSWPhotoEditorWindow(IApplicationInfo applicationInfo, ISpecialWebHelper specialWebHelper, IPathsProvider pathsProvider)
        {
            InitializeComponent();
            // When there is no application or main window, Owner stays null and the window is not
            // owned.
            Owner = Application.Current?.MainWindow;
            AppNameTextBlock.Text = applicationInfo.AppName;
            VersionTextBlock.Text = applicationInfo.AppVersionFull;
        }

        private void OnOkClick(object sender, RoutedEventArgs e) => Close();
    }
}
