using System.Threading.Tasks;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Takes the activation result that the account's web page hands back.
    /// </summary>
    public interface IAccountManager
    {
        Task UpdateActivation(string param);
    }
}
