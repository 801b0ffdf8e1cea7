namespace Common.ImageProcessing.Base.Edits
{
    /// <summary>
    /// The display name of one effect of an edit.
    /// </summary>
    public class PrettyName
    {
        public PrettyName(string effectID, string name)
        {
            EffectID = effectID;
            Name = name;
        }

        public string EffectID { get; }

        public string Name { get; }
    }
}
