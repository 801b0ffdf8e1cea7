namespace CyraTo
{
    /// <summary>
    /// Converts engine images for the readers.
    /// </summary>
    public interface IConvertImageHelper
    {
    }
}
