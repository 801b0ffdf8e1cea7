using System.Windows.Controls;

namespace Common.UI.Controls.Sliders
{
    /// <summary>
    /// The program's slider: a slider that takes the wheel as well as the mouse and the keys,
    /// one tick a notch.
    /// </summary>
    public class CommonSlider : Slider
    {
        protected override void OnMouseWheel(System.Windows.Input.MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            double step = TickFrequency > 0 ? TickFrequency : SmallChange;
            Value = System.Math.Clamp(Value + System.Math.Sign(e.Delta) * step, Minimum, Maximum);
            e.Handled = true;
        }
    }
}
