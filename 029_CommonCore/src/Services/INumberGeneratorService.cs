namespace Common.Core.Services
{
    public interface INumberGeneratorService
    {
    }
}
