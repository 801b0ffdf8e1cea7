namespace Common.Core.Interfaces
{
    public interface IImageWriterWrapper
    {
    }
}
