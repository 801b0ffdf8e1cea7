namespace TalleLin.UI.Migration.Views
{
	/// <summary>
	/// Interaction logic for ProgressMigrationView.xaml
	/// </summary>
	public partial class ProgressMigrationView
	{
		/// <summary>
		/// Code-behind only; the progress dialog's bindings come from its view model.
		/// </summary>
		public ProgressMigrationView()
		{
			InitializeComponent();
		}
	}
}
