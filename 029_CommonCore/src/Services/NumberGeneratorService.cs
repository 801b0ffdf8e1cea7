namespace Common.Core.Services
{
    public class NumberGeneratorService : INumberGeneratorService
    {
    }
}
