namespace Common.ImageProcessing.Base
{
    /// <summary>
    /// The editor's composer of an image, as far as the engine needs it: the engine composer it
    /// works through.
    /// </summary>
    public interface IBaseImageComposer
    {
        IComposer GetComposer();
    }
}
