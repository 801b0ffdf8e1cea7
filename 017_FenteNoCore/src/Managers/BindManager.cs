/*
 * Implements IBindManager with a DocumentUpdated that does nothing for any guid, including null.
 */
using Common.Core.Interfaces;

namespace FenteNo.Core.Managers
{
    public class BindManager : IBindManager
    {
        public void DocumentUpdated(string guid = null)
        {
        }
    }
}
