using Common.Core.Interfaces;

namespace Common.Core
{
    /// <summary>
    /// The image writer that the editor hands on to the export. Nothing in the build writes
    /// through it yet, so it has no members.
    /// </summary>
    public class ImageWriterWrapper : IImageWriterWrapper
    {
    }
}
