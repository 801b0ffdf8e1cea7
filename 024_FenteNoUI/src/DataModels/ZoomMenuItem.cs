namespace FenteNo.UI.DataModels
{
    /// <summary>
    /// An entry of the zoom menu: its shown name and the scale it stands for (1.0 is 100%).
    /// </summary>
    public class ZoomMenuItem
    {
        public string Name { get; set; }

        public double Value { get; set; }
    }
}
