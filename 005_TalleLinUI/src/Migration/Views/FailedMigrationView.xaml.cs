using System.Windows;

namespace TalleLin.UI.Migration.Views
{
	/// <summary>
	/// Interaction logic for FailedMigrationView.xaml
	/// </summary>
	public partial class FailedMigrationView
	{
		/// <summary>
		/// Code-behind only; the failure dialog's bindings come from its view model.
		/// </summary>
		public FailedMigrationView()
		{
			InitializeComponent();
		}
	}
}
