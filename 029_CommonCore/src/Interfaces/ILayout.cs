namespace Common.Core.Interfaces
{
    public interface ILayout
    {
    }
}
