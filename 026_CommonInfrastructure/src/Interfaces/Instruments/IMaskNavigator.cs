namespace Common.Infrastructure.Interfaces.Instruments
{
    public interface IMaskNavigator
    {
        void NavigateToAllMasksTab();
    }
}
