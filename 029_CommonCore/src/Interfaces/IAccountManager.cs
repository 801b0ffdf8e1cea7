namespace Common.Core.Interfaces
{
    public interface IAccountManager
    {
        void UpdateActivation(string param);
    }
}
