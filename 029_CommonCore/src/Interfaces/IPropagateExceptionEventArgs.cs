namespace Common.Core.Interfaces
{
    /// <summary>
    /// An error met while processing an image, passed on with the image's model and file name.
    /// </summary>
    public interface IPropagateExceptionEventArgs<out TModel>
    {
        TModel Model { get; }

        string FileName { get; }
    }
}
