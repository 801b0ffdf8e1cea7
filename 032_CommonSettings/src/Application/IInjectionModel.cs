namespace Common.Settings.Application
{
    /// <summary>
    /// Fills the program's container with one area's services.
    /// </summary>
    public interface IInjectionModel
    {
        void InitIOC();
    }
}
