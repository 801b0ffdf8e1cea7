namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// A state the composer dumped: the engine's saved state of the image, which a later
    /// StateSettings can load again.
    /// </summary>
    public class CreatedImageState
    {
        public CreatedImageState(string state)
        {
            State = state;
        }

        public string State { get; }
    }
}
