/*
 * One yes-or-no check on whether the application may run.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface ICustDev
    {
        bool CanRunApp();
    }
}
