/*
 * Hosts the luminosity tool's view: the constructor builds a LuminosityViewModel for the given
 * image view, has the application container fill its dependencies, and sets the result as the
 * DataContext.
 */
using System.Windows.Controls;
using Common.Core.Interfaces.ImageView;
using Common.Infrastructure;
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
using Common.Luminosity.ViewModels;

namespace Common.Luminosity.Views
{
	public partial class LuminosityView : UserControl
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="LuminosityView"/> class.
		/// </summary>
		public LuminosityView(IImageView imageView)
		{
			InitializeComponent();
			LoadDataContext(imageView);
		}

		#endregion

		#region Methods

		private void LoadDataContext(IImageView imageView)
		{
			DataContext = ApplicationEnvironment.IOContainer
				.WithDependencies<LuminosityViewModel>(new LuminosityViewModel(imageView));
		}

		#endregion
	}
}
