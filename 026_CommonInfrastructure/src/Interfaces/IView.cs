namespace Common.Infrastructure.Interfaces
{
    /// <summary>
    /// A view the program navigates to.
    /// </summary>
    public interface IView
    {
    }
}
