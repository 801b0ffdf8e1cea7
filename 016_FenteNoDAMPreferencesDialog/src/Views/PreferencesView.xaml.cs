using System.Windows;

namespace FenteNo.DAM.PreferencesDialog.Views
{
	/// <summary>
	/// Логика взаимодействия для PreferencesView.xaml
	/// </summary>
	public partial class PreferencesView : Window
	{
		/// <summary>
		/// The view model is bound by the caller; Apply and Cancel receive this window as their
		/// command parameter.
		/// </summary>
		public PreferencesView()
		{
			InitializeComponent();
		}
	}
}
