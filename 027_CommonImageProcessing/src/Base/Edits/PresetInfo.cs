namespace Common.ImageProcessing.Base.Edits
{
    /// <summary>
    /// The preset applied to an image: its uuid and amount. The default value has no uuid, which
    /// means no preset.
    /// </summary>
    public readonly struct PresetInfo
    {
        public PresetInfo(string uuid, float amount)
        {
            Uuid = uuid;
            Amount = amount;
        }

        public string Uuid { get; }

        public float Amount { get; }
    }
}
