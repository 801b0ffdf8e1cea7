/*
 * Builds the tilt-shift view and sets its DataContext to a new view model around the given image
 * view.
 */
using System.Windows.Controls;
using Common.Core.Interfaces.ImageView;
using Common.Infrastructure.ApplicationEnvironment;
using Common.TiltShift.Models;
using Common.TiltShift.ViewModels;
using Unity;

namespace Common.TiltShift.Views
{
	/// <summary>
	/// Логика взаимодействия для TiltShiftView.xaml
	/// </summary>
	public partial class TiltShiftView : UserControl
	{
		public TiltShiftView(IImageView imageView)
		{
			InitializeComponent();

			LoadDataContext(imageView);
		}

		private void LoadDataContext(IImageView imageView)
		{
			// The model is resolved from the Unity container, so its lifetime follows that
			// registration. The view model is created anew for each view instance.
			TiltShiftModel tiltShiftModel = IOContainer.Instance.Resolve<TiltShiftModel>();
			TiltShiftViewModel tiltShiftViewModel = new TiltShiftViewModel(imageView, tiltShiftModel);
			DataContext = tiltShiftViewModel;
		}
	}
}
