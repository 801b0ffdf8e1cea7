namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// What a composer loads its image with: the engine state saved for the image (as the
    /// composer reported it in a CreatedImageState), or null for the original image.
    /// </summary>
    public class StateSettings
    {
        public StateSettings(string state)
        {
            State = state;
        }

        public string State { get; }
    }
}
