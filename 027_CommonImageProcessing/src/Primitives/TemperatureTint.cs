namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// A white balance: the temperature in kelvin and the tint (green to magenta, -1 to 1).
    /// </summary>
    public readonly struct TemperatureTint
    {
        public TemperatureTint(float temperature, float tint)
        {
            Temperature = temperature;
            Tint = tint;
        }

        public float Temperature { get; }

        public float Tint { get; }
    }
}
