namespace Common.Infrastructure.Interfaces.Instruments
{
    public interface ICollapsible
    {
    }
}
