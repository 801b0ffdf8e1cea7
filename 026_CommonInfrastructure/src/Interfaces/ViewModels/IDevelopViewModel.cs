namespace Common.Infrastructure.Interfaces.ViewModels
{
    public interface IDevelopViewModel
    {
    }
}
