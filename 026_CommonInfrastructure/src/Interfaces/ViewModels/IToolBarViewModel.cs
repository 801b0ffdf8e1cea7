namespace Common.Infrastructure.Interfaces.ViewModels
{
    /// <summary>
    /// A toolbar of the main screen (the top toolbar, the bottom settings bar).
    /// </summary>
    public interface IToolBarViewModel
    {
    }
}
