namespace Common.ImageProcessing.Base.Edits
{
    /// <summary>
    /// The preset applied to an image: its uuid and amount. The default value has no uuid, which
    /// means no preset. A preset the engine has just made also names its folder, relative to the
    /// folder it was made in.
    /// </summary>
    public readonly struct PresetInfo
    {
        public PresetInfo(string uuid, float amount, string folder = null)
        {
            Uuid = uuid;
            Amount = amount;
            Folder = folder;
        }

        public string Uuid { get; }

        public float Amount { get; }

        public string Folder { get; }
    }
}
