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

        /// <summary>
        /// False for a white balance that was not measured: no positive temperature, or a value
        /// that is not a number.
        /// </summary>
        public bool IsValid => Temperature > 0 && float.IsFinite(Temperature) && float.IsFinite(Tint);
    }
}
