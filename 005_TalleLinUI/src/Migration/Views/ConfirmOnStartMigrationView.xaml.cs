namespace TalleLin.UI.Migration.Views
{
	/// <summary>
	/// Interaction logic for ConfirmOnStartMigrationView.xaml
	/// </summary>
	public partial class ConfirmOnStartMigrationView
	{
		/// <summary>
		/// Code-behind only; the confirm-on-start dialog's bindings come from its view model.
		/// </summary>
		public ConfirmOnStartMigrationView()
		{
			InitializeComponent();
		}
	}
}
