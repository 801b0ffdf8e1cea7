/*
 * Carries one tilt-shift setting between model and view model: a center point, a center region and
 * a gradient region in the view's units, and an angle in radians.
 */
using System.Windows;

namespace Common.TiltShift.Models
{
	public struct TiltShiftEffectPatameters
	{
		public Point Center;
		public double Angle;
		public double CenterRegion;
		public double GradientRegion;

		public TiltShiftEffectPatameters(Point center, double angle, double centerRegion, double gradientRegion)
		{
			Center = center;
			Angle = angle;
			CenterRegion = centerRegion;
			GradientRegion = gradientRegion;
		}
	}
}
